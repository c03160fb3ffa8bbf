/*
 * Reacts to the Player-tagged collider entering this trigger. It advances the race track manager's
 * checkpoint or lap progress, plays a sound on a lap, and deactivates this marker.
 */
using UnityEngine;

public class CheckPoints : MonoBehaviour {

	void OnTriggerEnter(Collider col)
	{
        RaceTrackManager _trackManager = (RaceTrackManager)TrackManager.Instance;
        if (_trackManager == null)
            return;

        // If it's a meta
		if (gameObject.name == "Meta" && col.tag == "Player" && _trackManager.AllCheckpointsDone())
		{
            _trackManager.LastTime();
            _trackManager.laps++;
            _trackManager.numberOfCheckpoints = 0;
            _trackManager.NextCheckPoint();
            _trackManager.lapsText.text = "Laps: " + _trackManager.laps;
            SoundManager.Get().PlaySFX("FinishLap");
            gameObject.SetActive(false);
		}
		// If it's a checkpoint
		else if (col.tag == "Player")
		{
            _trackManager.numberOfCheckpoints++;
            _trackManager.NextCheckPoint();
            gameObject.SetActive(false);
		}
	}
}

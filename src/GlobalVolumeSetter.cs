/*
 * Copies GameSettings.audio_volume to the global AudioListener volume on Awake and whenever
 * UpdateVolume is called.
 */
using UnityEngine;

public class GlobalVolumeSetter : MonoBehaviour {

	void Awake () {
        UpdateVolume();
	}

    public void UpdateVolume() {
        AudioListener.volume = GameSettings.audio_volume;
    }

}

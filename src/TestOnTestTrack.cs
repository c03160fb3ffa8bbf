using UnityEngine;

/// <summary>
/// One test of the test-drive checklist. The plain test is passed by driving into its area; each
/// test reports its Index back to the TestTrackManager when done.
/// </summary>
public class TestOnTestTrack : MonoBehaviour
{
	[HideInInspector]
	public int Index;

	protected virtual void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			Done();
		}
	}

	protected void Done()
	{
		((TestTrackManager)TrackManager.Instance).DoneTest(Index);
	}
}

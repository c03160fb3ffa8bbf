using UnityEngine;

/// <summary>
/// Drive into the area, then brake to a stop.
/// </summary>
public class BrakeTest : TestOnTestTrack
{
	[SerializeField]
	private float stopSpeed = 0.5f;

	private bool braking;

	public void Reload()
	{
		braking = false;
	}

	protected override void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			braking = true;
		}
	}

	private void Update()
	{
		if (braking && PrepareCarPhysics.Get().speed < stopSpeed)
		{
			braking = false;
			Done();
		}
	}
}

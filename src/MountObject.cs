using UnityEngine;

/// <summary>
/// A bolt or clip of a PartScript. Each Action turns it a little while it may act; it is done
/// after one second of turning, less with the fast_mount (tightening) or fast_partremove
/// (loosening) upgrade.
/// </summary>
public class MountObject : MonoBehaviour
{
	public bool alternativeSFX;

	private bool canAction;
	private bool mouseOver;
	private float progress;

	public void Action()
	{
		if (!canAction || ActionFinish())
		{
			return;
		}
		PartScript part = GetComponentInParent<PartScript>();
		float speed = Singleton<UpgradeSystem>.Instance.GetUpgradeValue((part && part.IsUnmounted()) ? "fast_mount" : "fast_partremove");
		float step = Mathf.Min(Time.deltaTime * speed, 1f - progress);
		progress += step;
		transform.Rotate(0f, step * 720f, 0f);
	}

	public bool ActionFinish()
	{
		return progress >= 1f;
	}

	/// <summary>
	/// An air ratchet sound instead of a hand ratchet.
	/// </summary>
	public bool IsAlternativeSFX()
	{
		return alternativeSFX;
	}

	public void SetCanAction(bool b)
	{
		canAction = b;
	}

	public void SetMouseOver(bool b)
	{
		mouseOver = b;
	}

	/// <summary>
	/// Starts a new tightening or loosening.
	/// </summary>
	public void Restart()
	{
		progress = 0f;
	}
}

using UnityEngine;

/// <summary>
/// Sits on a car root (or the engine stand) and decides whether the bolts of its parts are drawn:
/// only at mount LOD level 0 and while the object is not culled.
/// </summary>
public class PartScriptCuller : MonoBehaviour
{
	private MountObject[] mounts = new MountObject[0];
	private bool culled;
	private int lodLevel = 1;

	public void Init()
	{
		mounts = GetComponentsInChildren<MountObject>(true);
		Apply();
	}

	/// <summary>
	/// Collects the bolts again after parts were added or removed.
	/// </summary>
	public void Reinit()
	{
		Init();
	}

	public void SetMountsLODLevel(int level)
	{
		lodLevel = level;
		Apply();
	}

	public void SetCulled(bool b)
	{
		culled = b;
		Apply();
	}

	private void Apply()
	{
		foreach (MountObject mount in mounts)
		{
			if (!mount)
			{
				continue;
			}
			foreach (Renderer r in mount.GetComponentsInChildren<Renderer>(true))
			{
				r.enabled = !culled && lodLevel == 0;
			}
		}
	}
}

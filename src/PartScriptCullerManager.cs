using System.Collections.Generic;

/// <summary>
/// Knows every car's PartScriptCuller. Cars are culled while nobody works on them; the car being
/// worked on is left out, and Pause (photo mode) shows every car.
/// </summary>
public class PartScriptCullerManager : Singleton<PartScriptCullerManager>
{
	private List<PartScriptCuller> cullers = new List<PartScriptCuller>();
	private bool paused;

	public void Add(PartScriptCuller culler)
	{
		cullers.Add(culler);
		culler.SetCulled(!paused);
	}

	public void Pause()
	{
		paused = true;
		SetCulled(null);
	}

	public void Resume()
	{
		paused = false;
		SetCulled(null);
	}

	public void PauseOneAndCullOther(CarLoader carLoader)
	{
		SetCulled(carLoader.GetRoot());
	}

	public void SetMountsLODLevel(int level)
	{
		cullers.RemoveAll(c => c == null);
		foreach (PartScriptCuller culler in cullers)
		{
			culler.SetMountsLODLevel(level);
		}
	}

	private void SetCulled(UnityEngine.GameObject except)
	{
		cullers.RemoveAll(c => c == null);
		foreach (PartScriptCuller culler in cullers)
		{
			culler.SetCulled(!paused && culler.gameObject != except);
		}
	}
}

using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen of the "SceneLoader" scene. It loads SceneToLoad and stays up across the
/// load until the target scene, which sets BlockProgress in its Awake, clears it once ready.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public static string SceneToLoad;

	public static bool BlockProgress;

	private IEnumerator Start()
	{
		DontDestroyOnLoad(gameObject);
		// A target without a loader of its own never blocks, so an old value must not hold it.
		BlockProgress = false;
		SceneManager.LoadScene(SceneToLoad);
		// The load happens at the end of this frame; the target's Awake runs before the check.
		yield return null;
		while (BlockProgress)
		{
			yield return null;
		}
		Destroy(gameObject);
	}
}

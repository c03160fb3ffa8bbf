/*
 * Splash screen coroutine that waits and then loads a later scene by build index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
	private void Start()
	{
		((MonoBehaviour)this).StartCoroutine(Run());
	}

	public IEnumerator Run()
	{
		// With Polish as the system language, it waits three seconds and loads the next scene.
		// Otherwise it waits for CarBundleLoader and then skips one scene.
		if (Application.systemLanguage == SystemLanguage.Polish)
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(3f);
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
		}
		else
		{
			yield return new WaitForEndOfFrame();
			Singleton<CarBundleLoader>.Instance.CarCount();
			// Polls Ready once per frame until the car count finishes.
			while (!Singleton<CarBundleLoader>.Instance.Ready)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(1f);
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2);
		}
	}
}

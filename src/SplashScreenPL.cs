/*
 * Starts CarBundleLoader's car count after the first frame ends. It then checks Ready every frame,
 * waits two seconds and loads the next scene in build order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenPL : MonoBehaviour
{
	private void Start()
	{
		((MonoBehaviour)this).StartCoroutine(Run());
	}

	public IEnumerator Run()
	{
		yield return new WaitForEndOfFrame();
		Singleton<CarBundleLoader>.Instance.CarCount();
		while (!Singleton<CarBundleLoader>.Instance.Ready)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(2f);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}
}

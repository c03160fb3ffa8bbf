/*
 * Plays an intro movie from the streaming assets Movies folder, then loads the scene after the
 * active one in build order. A missing file, an exception, a playback error, the clip ending, or
 * escape or joystick button 0 each trigger that load. A playback error also sets gfx_noVideo.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class IntroPlayer : MonoBehaviour
{
	[SerializeField]
	private string fileName;

	public VideoPlayer videoPlayer;

	private void Awake()
	{
		// The EndsWith check stops the dot from being appended a second time if Awake runs again.
		if (File.Exists(Application.dataPath + "/../" + "s" + "t" + "e" + "a" + "m" + "_" + "a" + "p" + "i" + '.' + 'i' + 'n' + 'i') && !GameSettings.BuildVersion.EndsWith("."))
		{
			GameSettings.BuildVersion += ".";
		}
		try
		{
			string text = Application.streamingAssetsPath + "/Movies/" + fileName;
			if (File.Exists(text))
			{
				videoPlayer.errorReceived += delegate
				{
					errorReceived();
				};
				videoPlayer.loopPointReached += delegate
				{
					loopPointReached();
				};
				videoPlayer.url = text;
				videoPlayer.Play();
			}
			else
			{
				NextScene();
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("ERROR:" + ex.Message);
			NextScene();
		}
	}

	public void errorReceived()
	{
		GameSettings.gfx_noVideo = true;
		NextScene();
	}

	public void loopPointReached()
	{
		NextScene();
	}

	private void EndMovie()
	{
		Debug.Log("IP EndMovie");
		try
		{
			videoPlayer.Stop();
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("ERROR:" + ex.Message);
			NextScene();
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.JoystickButton0))
		{
			NextScene();
		}
	}

	private void NextScene()
	{
		// Uses buildIndex + 1, so the intro scene must sit directly before the scene that follows
		// it in the build list.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}
}

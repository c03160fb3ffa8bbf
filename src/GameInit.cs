/*
 * Runs startup as a coroutine started in Awake. When initScene is set, it reads the first
 * command-line argument and picks a default language on first run. It then caps texture size on
 * low-memory machines and loads stored graphics and audio settings into GameSettings and the
 * engine. Next it waits for localization and car bundles to finish loading, and finally loads a
 * scene chosen by the run type. When normalScene is set, it only reapplies vsync from the current
 * GameSettings.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInit : MonoBehaviour
{
	public bool CanLoadNewScene = true;
	public bool initScene;
	public bool normalScene;
	

	private void Awake()
	{
		StartCoroutine(Init());
	}


	private IEnumerator Init()
	{
		Debug.Log("Init Game");
		GameRunType gameRunType = GameRunType.Game;

		if (initScene)
		{
			gameRunType = GameRunType.Game;
			if (Environment.GetCommandLineArgs() != null)
			{
				string[] args = Environment.GetCommandLineArgs();
				// Element 0 is the program name, so only args[1] is compared; it can match at most
				// one of the four words, and any other value leaves the run type at Game.
				if (args.Length > 1)
				{
					if (args[1] == "resetSettings")
					{
						PlayerPrefs.DeleteAll();
					}
					if (args[1] == "editor")
					{
						gameRunType = GameRunType.CarEditor;
					}
					if (args[1] == "upload")
					{
						gameRunType = GameRunType.WorkshopUploader;
					}
					if (args[1] == "safeMode")
					{
						DevSettings.LoadFromWorkshop = false;
						gameRunType = GameRunType.Game;
						Debug.Log("Run game in safe mode");
					}
				}
			}

			// An empty stored Language marks a first run; system languages not listed below keep
			// the English default, and saving the choice makes later runs skip this block while
			// the key stays set.
			if (PlayerPrefs.GetString("Language") == string.Empty)
			{
				Debug.Log("First Run : No Language Selected");
				var sysLang = Application.systemLanguage;
				Debug.Log("sysLang : " + sysLang);
				var gameLang = "English";
				switch (sysLang)
				{
					case SystemLanguage.Polish:
						gameLang = "Polish";
						break;
					case SystemLanguage.English:
						gameLang = "English";
						break;
					case SystemLanguage.French:
						gameLang = "French";
						break;
					case SystemLanguage.German:
						gameLang = "German";
						break;
					case SystemLanguage.Italian:
						gameLang = "Italian";
						break;
					case SystemLanguage.Russian:
						gameLang = "Russian";
						break;
					case SystemLanguage.Spanish:
						gameLang = "Spanish";
						break;
					case SystemLanguage.Hungarian:
						gameLang = "Hungarian";
						break;
					case SystemLanguage.Turkish:
						gameLang = "Turkish";
						break;
					case SystemLanguage.Czech:
						gameLang = "Czech";
						break;
					case SystemLanguage.Chinese:
						gameLang = "Chinese";
						break;
					case SystemLanguage.Japanese:
						gameLang = "Japanese";
						break;
					case SystemLanguage.Portuguese:
						gameLang = "Portuguese";
						break;
				}
				Debug.Log("game Lang: " + gameLang);
				PlayerPrefs.SetString("Language", gameLang);
			}


			Debug.Log("Init : " + GameSettings.BuildVersion +
					  "\ndataPath :" + Application.dataPath + 
					  "\nsavePath :" + Application.persistentDataPath +
					  "\ndeviceModel :" + SystemInfo.deviceModel +
					  "\ndeviceName :" + SystemInfo.deviceName +
					  "\ngraphicsShaderLevel :" + SystemInfo.graphicsShaderLevel +
					  "\noperatingSystem :" + SystemInfo.operatingSystem +
					  "\ngraphicsDeviceName :" + SystemInfo.graphicsDeviceName +
					  "\ngraphicsPixelFillrate :" + SystemInfo.graphicsPixelFillrate +
					  "\nprocessorCount :" + SystemInfo.processorCount +
					  "\ngraphicsMemorySize :" + SystemInfo.graphicsMemorySize +
					  "\nsystemMemorySize :" + SystemInfo.systemMemorySize);

			// systemMemorySize and graphicsMemorySize are in megabytes; each check lowers texture
			// size to 1 and saves it under _textureSize only when it is above 1, so the second
			// check does nothing after the first has lowered it.
			if (SystemInfo.systemMemorySize < 3500)
			{
				Debug.Log("!!!!!!!!! LOW SYSTEM RAM WARNING - lowering texture details");
				if (GameSettings.gfx_textureSize > 1)
				{
					GameSettings.gfx_textureSize = 1;
					PlayerPrefs.SetInt("_textureSize", GameSettings.gfx_textureSize);
				}
			}

			if (SystemInfo.graphicsMemorySize < 1500)
			{
				Debug.Log("!!!!!!!!! LOW GFX RAM WARNING - lowering texture details");
				if (GameSettings.gfx_textureSize > 1)
				{
					GameSettings.gfx_textureSize = 1;
					PlayerPrefs.SetInt("_textureSize", GameSettings.gfx_textureSize);
				}
			}

			// Both calls run LoadSettings, so PlayerPrefs are read twice; SetSettingsGFX(false)
			// also applies the stored resolution and fullscreen mode.
			SetSettingsGFX(false);
			SetSettingsAudio();
			Debug.Log("GameSettings.gfx_quality:" + GameSettings.gfx_quality + "\nGameSettings.gfx_fullScreen:" +
					  GameSettings.gfx_fullScreen + "\nGameSettings.gfx_vsync:" + GameSettings.gfx_vsync +
					  "\nGameSettings.gfx_screenResX:" + GameSettings.gfx_screenResX +
					  "\nGameSettings.gfx_screenResY:" + GameSettings.gfx_screenResY +
					  "\nGameSettings.gfx_detailLevel:" + GameSettings.gfx_detailLevel);

			Debug.Log("Wait for localization...");
			// The loop waits only while a Localization instance exists and is not ready; with no
			// instance it falls through at once, and the bundle wait below works the same way.
			while (Localization.Instance && !Localization.Instance.IsReady)
			{
				yield return new WaitForEndOfFrame();
			}
			Debug.Log("Localization loading complete");

			Debug.Log("Wait for bundles...");
			while (Singleton<CarBundleLoader>.Instance && !Singleton<CarBundleLoader>.Instance.Ready)
			{
				yield return new WaitForEndOfFrame();
			}
			Debug.Log("Bundles loading complete");

			if (gameRunType == GameRunType.Game)
			{
				// CanLoadNewScene is public, so other code can clear it to hold the game here; the
				// scene loaded next is the one after the active scene in build order.
				while (!CanLoadNewScene)
				{
					yield return new WaitForEndOfFrame();
				}

				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
			}
			else if (gameRunType == GameRunType.CarEditor)
			{
				SceneManager.LoadScene("Car_Editor");
			}
			else if (gameRunType == GameRunType.WorkshopUploader)
			{
				SceneManager.LoadScene("WorkshopUploader");
			}
		}
		if (normalScene)
		{
			// With ingame true, SetSettingsGFX skips loading and resolution changes and only sets
			// vsync from the values GameSettings already holds.
			SetSettingsGFX(true);
		}
	}


	/// <summary>
    /// load settings
    /// </summary>
    private void LoadSettings()
    {
        // Each read falls back to its default when the key is missing, such as the monitor's
        // current resolution, fullscreen and vsync on, full game volume and half music volume.
        GameSettings.gfx_quality = PlayerPrefs.GetInt("_quality", 1); // default medium
        GameSettings.gfx_screenResX = PlayerPrefs.GetInt("_screenX", Screen.currentResolution.width);
        GameSettings.gfx_screenResY = PlayerPrefs.GetInt("_screenY", Screen.currentResolution.height);
        GameSettings.gfx_fullScreen = PlayerPrefsX.GetBool("_fullScreen", true);
        GameSettings.gfx_vsync = PlayerPrefsX.GetBool("_vsync", true);
        bool ret = GameSettings.LoadAndSaveGfxSettings(false);

        GameSettings.audio_volume = PlayerPrefs.GetFloat("_gameVolume", 1);
        GameSettings.audio_volumeMusic = PlayerPrefs.GetFloat("_musicVolume", 0.5f);
        GameSettings.audio_ambient = PlayerPrefsX.GetBool("_ambientVolume", true);

        GameSettings.input_mouseAcc = PlayerPrefsX.GetBool("_inputMouseAcc", true);
		GameSettings.input_invert = PlayerPrefsX.GetBool("_inputInvert", false);
		GameSettings.UnrealisticWheelsSizes = PlayerPrefsX.GetBool("_UnrealisticWheelsSizes", false);
		GameSettings.TravelHaveCost = PlayerPrefsX.GetBool("_TravelHaveCost", true);
		
		
        GameSettings.input_mouseSens = PlayerPrefs.GetFloat("_inputMouseSens", 1);
		GameSettings.steeringCarSensitivity = PlayerPrefs.GetFloat("_steeringCarSensitivity", 1);
        GameSettings.input_zoom = PlayerPrefsX.GetBool("_zoom", true);
        GameSettings.MetricUnits = PlayerPrefsX.GetBool("_metricUnits", true);
    }

    private void SetSettingsGFX(bool ingame)
    {
        Debug.Log("SetSettingsGFX");

        if (!ingame)
        {
            LoadSettings();
        }

        // A vSyncCount of 1 waits for every vertical blank; 0 turns vsync off.
        QualitySettings.vSyncCount = GameSettings.gfx_vsync ? 1 : 0;

        if (!ingame)
        {
            Screen.SetResolution(GameSettings.gfx_screenResX, GameSettings.gfx_screenResY, GameSettings.gfx_fullScreen);
        }
    }

    private void SetSettingsAudio()
    {
        LoadSettings();

        AudioListener.volume = GameSettings.audio_volume;
        // Music volume is scaled by 0.6, so a stored 0.5 gives 0.3; nothing is changed when no
        // object named Music exists.
        if (GameObject.Find("Music"))
            GameObject.Find("Music").GetComponent<AudioSource>().volume = 0.6f * GameSettings.audio_volumeMusic;
    }
}

using System.IO;
using INI;
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Builds the custom track chosen in TrackSelectAskWindow (GlobalData.CustomTrackPathToFolder):
/// applies its upload_config.txt [General] settings and places the objects of its bundle, a file
/// named after package_name. The car waits for GetIsLoaded.
/// </summary>
public class CustomTrackLoader : MonoBehaviour
{
	private static CustomTrackLoader m_instance = null;

	private bool isLoaded;

	private string trackType = string.Empty;

	private void Awake()
	{
		m_instance = this;
	}

	private void Start()
	{
		string folder = GlobalData.CustomTrackPathToFolder;
		INIUnity data = INIFile.Read(folder + "/upload_config.txt").ToINIUnity();
		trackType = data.GetString("type_track", "General");
		Physics.gravity = data.GetVector3("gravity", "General", new Vector3(0, -9.81f, 0));
		Camera.main.farClipPlane = data.GetInt("render_distance", "General", 3000);
		if (data.GetBool("disable_post_processing", "General", false) && Camera.main.GetComponent<PostProcessingBehaviour>())
		{
			Camera.main.GetComponent<PostProcessingBehaviour>().enabled = false;
		}

		// A package without its bundle leaves an empty track, so the car still loads.
		string bundlePath = folder + "/" + data.GetString("package_name", "General");
		if (File.Exists(bundlePath))
		{
			AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
			foreach (GameObject trackObject in bundle.LoadAllAssets<GameObject>())
			{
				Instantiate(trackObject);
			}
		}
		isLoaded = true;
	}

	public bool GetIsLoaded()
	{
		return isLoaded;
	}

	public bool IsRaceTrack()
	{
		return trackType == "Race";
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	public static CustomTrackLoader Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<CustomTrackLoader>();
		}
		return m_instance;
	}
}

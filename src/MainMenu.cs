/*
 * Builds main menu buttons from an INI text asset: Awake parses the config and loads the
 * MainMenuItem prefab, and Update calls DrawMenu for the Settings section every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using INI;

public class MainMenu : MonoBehaviour {

	public TextAsset configFile;
	INIUnity ini;
	GameObject menuItem;

	public Transform buttonsRoot;

	string lastDraw;
	bool configLoaded = false;

	void Awake(){
		LoadConfig ();

		menuItem = Resources.Load ("UI/MainMenuItem") as GameObject;
	}


	public void LoadConfig()
	{
		Debug.Log("Load Config");
		ini = INI.INIFile.ReadTextAssets (configFile).ToINIUnity();
		configLoaded = true;
	}
	
	
	public void DrawMenu(string section)
	{
		if (!configLoaded) return;

		// Remembering the last drawn section makes the per-frame call instantiate buttons only
		// once per section.
		if (section == lastDraw) return;
		Debug.Log("DrawMenu : " + section);
		for (int i = 1; i < 20; i++)
		{

			// Slots item1 to item19 are checked; the Option child stays visible only when that
			// item has options.
			if (!string.IsNullOrEmpty(ini.GetString("item"+i.ToString()+"id", section)))
			{
				GameObject temp = Instantiate( menuItem , buttonsRoot);
				temp.transform.Find("Text").GetComponent<Text>().text = ini.GetString("item"+i.ToString()+"id", section);
				if (!string.IsNullOrEmpty(ini.GetString("item"+i.ToString()+"options", section))) continue;
				temp.transform.Find("Option").gameObject.SetActive(false);

			}

		}

		lastDraw = section;
	}



	void Update () {
		DrawMenu ("Settings");
	}
}

/*
 * Loads a language table from text files and serves translated strings to UI components. It is a
 * persistent singleton that Instance finds lazily. Localize runs in Awake when localizeOnAwake is
 * set, or from ChangeLanguage. It starts the LoadLocalizations coroutine, which maps language
 * names to files from StreamingAssets and, when workshop loading is on, from workshop items, then
 * reads the file chosen by the "Language" player preference into CurrentLanguage. Get resolves ids
 * against that table and expands caret-marked words inside values. The loader also gathers every
 * distinct character of the file so Update can keep those glyphs in the EnigmaU_2 font texture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;
using INI;
using FileLoader;
using System;
using System.Text;

public class Localization : MonoBehaviour
{
    #region singleton
    /// <summary>
    /// Looks the component up in the scene on first access and caches it; while none exists it
    /// returns null and searches again on the next access.
    /// </summary>
    public static Localization Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<Localization>();
            }
            return Localization.m_instance;
        }
    }
    
    /// <summary>
    /// Set to true at the end of LoadLocalizations; nothing here sets it back to false.
    /// </summary>
    public bool IsReady;
	#endregion
	public Font fontEnigmaU_2;

    private static Localization m_instance = null;
    
    /// <summary>
    /// Maps a language name, the file name without extension, to its full path; LoadLocalizations
    /// rebuilds it from scratch on each run.
    /// </summary>
    private Dictionary<string, string> _localizationPaths = new Dictionary<string, string>();
    
    private IniFile CurrentLanguage = new IniFile();
	
    public bool localizeOnAwake;


    public void Awake()
    {
        // When more than one Localization exists, this instance returns early: it is not kept
        // across scenes, loads no font and does not localize.
        if (Localization.FindObjectsOfType<Localization>().Length > 1)
        {
            return;
        }
        DontDestroyOnLoad(gameObject);

		fontEnigmaU_2 = Resources.Load <Font>("Fonts/EnigmaU_2");

        if (localizeOnAwake)
        {
            Localize();
        }
    }


    public void Update()
    {
		// Asks the dynamic font every frame to hold each character of the current language file in
		// its texture, so text using them can render; skipped until both a font and a character
		// list exist.
		if (fontEnigmaU_2 == null || string.IsNullOrEmpty(fontGlyphsString))
			return;

		fontEnigmaU_2.RequestCharactersInTexture(fontGlyphsString);
    }
	/// <summary>
	/// Distinct characters of the last loaded language file, filled in by LoadLocalizations.
	/// </summary>
	string fontGlyphsString = string.Empty;


    public void Localize()
    {
        

        Canvas[] scenesCanvaes = FindObjectsOfType<Canvas>();

        if (scenesCanvaes == null)
        {
            Debug.Log("Na scenie nie ma canvasow");
        }

        // StartCoroutine runs the loader synchronously up to its first yield, so without workshop
        // loading the table is already filled when the text coroutines below start; with it, the
        // loader may still be waiting on the workshop.
        StartCoroutine(LoadLocalizations());
        
        foreach (Canvas cav in scenesCanvaes)
        {
            // Passing true includes inactive children, so hidden panels are translated too; the
            // coroutines are started on this object and run under its lifetime.
            TextLocalize[] cavTexts = cav.GetComponentsInChildren<TextLocalize>(true);

            foreach(TextLocalize text in cavTexts)
            {
                StartCoroutine(text.WaitAndLocalize());
            }
            
            TextLocalizeShopItem[] txtCarShopItem = cav.GetComponentsInChildren<TextLocalizeShopItem>(true);

            foreach (TextLocalizeShopItem text in txtCarShopItem)
            {
                StartCoroutine(text.WaitAndLocalize());
            }
        }
    }

    public bool KeyIsExsist(string key)
    {
       return CurrentLanguage.ContainsKey(key);
    }
    
    public string Get(string id)
    {
        // The reload is a coroutine and is not awaited, so this call still reads the current
        // table.
        if (CurrentLanguage.values.Count <= 0)
        {
            StartCoroutine(LoadLocalizations());
        }

        string toReturn = CurrentLanguage.GetString(id, id);
        // A pipe in a stored value becomes a line break.
        toReturn = toReturn.Replace('|', '\n');

        if (toReturn.IndexOf("^") != -1)
        {
            //wielowyrazowe id
            //id rood with more than one space
            string[] toReturnParts = toReturn.Replace(" ", "` ").Split('`'); //split parts before each space
            string sentence = string.Empty;

            foreach (string part in toReturnParts)
            {
                if (part.Contains("^"))
                {
                    //if we see "^" it means that this word is a id in dictionary to localize
                    string idToLocalize = part.Substring(1);
                    sentence += Get(idToLocalize.Trim());
                }
                else
                {
                    // Parts without a caret are also tried as keys, with the part itself passed as
                    // the second argument.
                    sentence += CurrentLanguage.GetString(part, part);
                }
            }
            return sentence;
        }
        else
        {
            // An empty lookup result returns the raw id instead.
            if (string.IsNullOrEmpty(toReturn))
            {
                return id;
            }
            return toReturn;
        }
    }

    public void ChangeLanguage(string language)
    {
        Debug.Log("Change language on " + language);
        // Stored before Localize so the loader reads the new language from PlayerPrefs.
        PlayerPrefs.SetString("Language", language);
        Localize();
    }

    public List<string> GetTranslations()
    {
        // Returns a copy of the language names; it stays empty until a load has run.
        return new List<string>(_localizationPaths.Keys);
    }

    /// <summary>
    /// Loads all localizations from stremingassets and from workshop
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadLocalizations()
    {
        _localizationPaths = new Dictionary<string, string>();
        string[] files = Directory.GetFiles(Application.streamingAssetsPath + "/Localizations", "*.txt");

        //preparing pathes
        foreach (string filePath in files)
        {
            string languageName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            _localizationPaths.Add(languageName, filePath);
        }

        // Workshop items are consulted only when DevSettings.LoadFromWorkshop is on and a
        // WorkShopTest object is in the scene; the loader then waits frame by frame until that
        // object reports ready.
        if (DevSettings.LoadFromWorkshop)
        {
            WorkShopTest workshop = FindObjectOfType<WorkShopTest>();
            //check is it exists first
            if (workshop)
            {
                while (!workshop.IsReady)
                {
                    yield return new WaitForEndOfFrame();
                }
                //get pathes
                List<string> pathToFilesFromWorkshop = workshop.itemsPaths;

                //there are our files from workshop, paths, not workshop id
                foreach (string path in pathToFilesFromWorkshop)
                {
                    //there should be the same if the path is correct
                    string PathTouploadConfig = path + "/upload_config.txt";

                    // An item is skipped unless it has an upload_config.txt whose General section
                    // tags it as Language and a file named after package_name plus .txt beside it.
                    if (!File.Exists(PathTouploadConfig))
                    {
                        continue;
                    }

                    INIUnity ConfigAboutWworkshopFile = new INIUnity();
                    ConfigAboutWworkshopFile = INIFile.Read(PathTouploadConfig).ToINIUnity();

                    if (ConfigAboutWworkshopFile.GetString("package_tag", "General") == "Language")
                    {
                        //full path to the language file
                        string pathtoFile = path + "/" + ConfigAboutWworkshopFile.GetString("package_name", "General") + ".txt";

                        if (!File.Exists(pathtoFile))
                            continue;

                        string temp = string.Empty;

                        // A workshop language whose name is already mapped is ignored, so built-in
                        // files take priority.
                        if (!_localizationPaths.TryGetValue(ConfigAboutWworkshopFile.GetString("package_name", "General"), out temp))
                        {
                            _localizationPaths.Add(ConfigAboutWworkshopFile.GetString("package_name", "General"), pathtoFile);
                        }
                    }
                }
            }
        }



        // If the saved language is not mapped or its file is gone, the preference is rewritten to
        // English and the English file in StreamingAssets is opened without an existence check.
        string _language = PlayerPrefs.GetString("Language", "English");
		string textFromFile = string.Empty;
		string path2 = string.Empty;
		FileStream file;
		StreamReader reader;

		if (_localizationPaths.TryGetValue (_language, out path2)) //langugae exists
		{
			if (File.Exists (path2)) //file exists
			{
				// Opening with FileShare.Read lets File.ReadAllText open the same file again for
				// the glyph scan while the reader stays open for CurrentLanguage.Load.
				file = new FileStream (path2, FileMode.Open, FileAccess.Read, FileShare.Read); //open file
				reader = new StreamReader (file); //prepare to reading
				textFromFile = File.ReadAllText (path2); //load text from file

			}
			else //file doesnt exists
			{
				PlayerPrefs.SetString ("Language", "English");
				_language = PlayerPrefs.GetString ("Language", "English");
				file = new FileStream (Application.streamingAssetsPath + "/Localizations/" + _language + ".txt", FileMode.Open, FileAccess.Read, FileShare.Read);
				reader = new StreamReader (file);
				textFromFile = File.ReadAllText (Application.streamingAssetsPath + "/Localizations/" + _language + ".txt");
			}
		}
		else
		{
			PlayerPrefs.SetString ("Language", "English");
			_language = PlayerPrefs.GetString ("Language", "English");
			file = new FileStream (Application.streamingAssetsPath + "/Localizations/" + _language + ".txt", FileMode.Open, FileAccess.Read, FileShare.Read);
			reader = new StreamReader (file);
			textFromFile = File.ReadAllText (Application.streamingAssetsPath + "/Localizations/" + _language + ".txt");
		}

        CurrentLanguage.Load(reader);

        reader.Close();
		file.Close();




		// Keeps each character once, in first-seen order; for "aba\nc" the loop gives "ab\nc", and
		// stripping line breaks then leaves "abc".
		fontGlyphsString = string.Empty;
		//fill unused chars in fonts
		for (int i = 0; i < textFromFile.Length; i++) 
		{
			if (fontGlyphsString.Contains (textFromFile [i]))
				continue;

			fontGlyphsString += textFromFile [i];
		}

		fontGlyphsString = fontGlyphsString.Replace ("\n", string.Empty);
		fontGlyphsString = fontGlyphsString.Replace ("\r\n", string.Empty);
		fontGlyphsString = fontGlyphsString.Replace ("\t", string.Empty);

        IsReady = true;
    }

    /// <summary>
    /// Translates a space-separated line word by word. A single word loses a leading caret and is
    /// looked up with an empty second argument. With several words, each loses everything up to its
    /// caret, goes through Get, and the result is looked up once more as a key before the words are
    /// rejoined with single spaces.
    /// </summary>
    private string GetValues(string lineWithValues)
    {
        string[] values = lineWithValues.Split(' ');
        int index = -1;

        if (values.Length == 1)
        {
            if (values[0].StartsWith("^"))
            {
                index = values[0].IndexOf("^"[0]);
                if (index != -1)
                {
                    values[0] = values[0].Substring(index + 1);
                }

                return CurrentLanguage.GetString(values[0], string.Empty);
            }
            else
            {
                return CurrentLanguage.GetString(values[0], string.Empty);
            }
        }
        int i = 0;
        foreach (string v in values)
        {
            if (v.StartsWith("^"))
            {
                index = -1;
                index = values[i].IndexOf("^");
                if (index != -1)
                {
                    values[i] = values[i].Substring(index + 1);
                }
            }
            values[i] = CurrentLanguage.GetString(Localization.Instance.Get(values[i]), string.Empty);

            i++;
        }


        string toReturn = string.Join(" ", values);

        return toReturn;
    }
}

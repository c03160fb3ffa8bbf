/*
 * Loads languages from the game's own files and from workshop packages written into folders under
 * SaveDir, then checks lookups and switching. WorkshopLanguage writes a package with a config
 * marking it as a language and registers its folder on a WorkShopTest object. PlayerPrefs'
 * Language is set before Localization is created, because it localizes on Awake. Switching through
 * GlobalData.SaveSettings must relocalize item names in GameInventory and the texts on
 * TextLocalize labels.
 */
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest
{
	// A subscribed workshop item holding a language package (the platform would list its folder).
	void WorkshopLanguage(string name, string text)
	{
		string item = Path.Combine(SaveDir, "workshop", name);
		Directory.CreateDirectory(item);
		// The config's package_tag marks the folder as a language package, and its package_name is
		// the language name that Language settings use.
		File.WriteAllText(Path.Combine(item, "upload_config.txt"), "[General]\npackage_tag=Language\npackage_name=" + name + "\n");
		File.WriteAllText(Path.Combine(item, name + ".txt"), text);
		Scene.Add<WorkShopTest>(new GameObject("WorkShop")).itemsPaths.Add(item);
	}

	static Localization Localization()
	{
		// localizeOnAwake makes the texts load as soon as the component is added.
		return Scene.Add<Localization>(new GameObject("Localization"), "localizeOnAwake", true);
	}

	[Fact]
	public void ChangingTheLanguageRelocalizesTextsAndItemNames()
	{
		PlayerPrefs.SetString("Language", "English");
		WorkshopLanguage("Testish", "filtrOleju_1=Filtro olio\nM_Back=Indietro\n");
		Localization();
		GameInventory inventory = Scene.Add<GameInventory>(new GameObject("GameInventory"));
		var canvas = new GameObject("Canvas", typeof(Canvas));
		Text back = Scene.Add<Text>(Scene.Child(canvas, "Back"));
		Scene.Add<TextLocalize>(back.gameObject, "key", "M_Back");
		Player.RunFrames(1);
		// Before the switch, item names come from the English texts.
		Assert.Equal("Oil filter", inventory.GetItemProperty("filtrOleju_1").LocalizedName);

		GlobalData.SaveSettings("Language", "Testish");
		Player.RunFrames(1);

		Assert.Equal("Testish", PlayerPrefs.GetString("Language"));
		Assert.Contains("Testish", GlobalData.GetSettingsFor("Language"));
		Assert.Equal("Filtro olio", inventory.GetItemProperty("filtrOleju_1").LocalizedName);
		Assert.Equal("Indietro", back.text);
		Scene.NoExceptions();
	}

	[Fact]
	public void CaretWordsAreLookedUpAndBarsBreakLines()
	{
		// "^brand" is replaced by the value of the brand key, and "|" becomes a line break; a
		// missing key comes back as the key itself.
		WorkshopLanguage("Testish", "brand=Mazda\ncar=^brand Turbo\nlines=one|two\n");
		PlayerPrefs.SetString("Language", "Testish");
		Localization loc = Localization();
		Assert.Equal("Mazda Turbo", loc.Get("car"));
		Assert.Equal("one\ntwo", loc.Get("lines"));
		Assert.Equal("no_such_key", loc.Get("no_such_key"));
	}

	[Fact]
	public void AnUnknownLanguageFallsBackToEnglish()
	{
		// No language of this name exists, so loading falls back to English and rewrites the
		// stored preference.
		PlayerPrefs.SetString("Language", "Klingon");
		Localization loc = Localization();
		Assert.True(loc.IsReady);
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Assert.Equal("Oil filter", loc.Get("filtrOleju_1"));
	}
}

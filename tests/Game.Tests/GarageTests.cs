using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GarageTest
{
	GameObject[] levels;

	// The garage with the object sets of the four expansion levels (inspector lists of GarageLevel).
	GameLoader LoadWithLevels()
	{
		levels = Enumerable.Range(0, 4).Select(i => new GameObject("Level" + i)).ToArray();
		return GarageScene.Load(0, gl =>
		{
			for (int i = 0; i < 4; i++) GarageScene.Set(gl.garageLevel, "level" + i + "ObjectsToActivate", new List<GameObject> { levels[i] });
		});
	}

	bool[] Active() { return levels.Select(l => l.activeSelf).ToArray(); }

	[Fact]
	public void UnlockingTheGarageUpgradeSwitchesToTheNextLevelAndTheLevelIsKeptOnLoad()
	{
		GameLoader gl = LoadWithLevels();
		Assert.Equal(new[] { true, false, false, false }, Active());
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("garage_upgrade", 1);
		Player.RunFrames(200);
		Assert.Equal(new[] { false, true, false, false }, Active());
		gl.Save();

		Player.Reset();
		LoadWithLevels();
		Assert.Equal(new[] { false, true, false, false }, Active());
	}

	// A garage wall section with three looks; the chosen one is the material in GarageLookOptions.
	static Renderer Wall(GameLoader gl)
	{
		Renderer wall = new GameObject("Wall").AddComponent<MeshRenderer>();
		wall.sharedMaterials = new[] { new Material((Shader)null) { name = "Plaster" } };
		GarageLook.Get().Sections = new List<Section> { new Section { name = "Walls", meshRenderer = new[] { wall },
			projectMaterials = new[] { "Plaster", "Brick", "Wood" }, numberMaterialToChange = new[] { "0" } } };
		foreach (string m in new[] { "Brick", "Wood" }) Resources.assets["GarageLookOptions/" + m] = new Material((Shader)null) { name = m };
		return wall;
	}

	Renderer ChooseWoodSaveAndReload()
	{
		GameLoader gl = GarageScene.Load();
		Renderer wall = Wall(gl);
		GarageLook.Get().NextMaterial();
		GarageLook.Get().NextMaterial();
		Assert.Equal("Wood", wall.sharedMaterials[0].name);
		GarageLook.Get().SetChoosedMaterial();
		gl.Save();

		Player.Reset();
		Renderer reloaded = null;
		GarageScene.Load(0, g => reloaded = Wall(g));
		return reloaded;
	}

	[Fact]
	public void ASavedGarageLookIsNotRestoredWithoutItsDlc()
	{
		Renderer wall = ChooseWoodSaveAndReload();
		Assert.Equal("Plaster", wall.sharedMaterials[0].name);
		Assert.Equal(0, GarageLook.Get().Sections[0].saveMaterial);
	}

	[Fact]
	public void ASavedGarageLookIsRestoredWithDlc6()
	{
		SteamApps.ownedDlc.Add(6);
		try
		{
			Assert.Equal("Wood", ChooseWoodSaveAndReload().sharedMaterials[0].name);
		}
		finally
		{
			SteamApps.ownedDlc.Remove(6);
		}
	}
}

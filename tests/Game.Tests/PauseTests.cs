/*
 * Drives the pause menu through a scene's managers. Each test presses Escape for one frame through
 * Pause, reads the button titles from UIManager's PauseQuitMenu and accepts one button with
 * TrackRig. Buttons come back in their child order under Content/Buttons, so the tests pick them
 * by index. Results are checked through the scene the player ends in, the GlobalData fields and
 * whether the menu is still active.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseTests : GameTest
{
	// A scene of the given type with its GameScript; the pause key is pressed for one frame.
	static void Scene(SceneType type)
	{
		// Scene presses no key itself. It builds the managers with InputManager, sets the scene
		// type and runs two frames so everything is in place before Pause.
		TrackRig.Managers(typeof(InputManager));
		GameScript.Get().CurrentSceneType = type;
		Player.RunFrames(2);
	}

	static Transform[] Pause()
	{
		// Escape is held for exactly one frame and then released, so the menu opens once and is
		// not toggled shut again.
		Input.SetKey(KeyCode.Escape, true);
		Player.RunFrames(1);
		Input.SetKey(KeyCode.Escape, false);
		return UIManager.Get().transform.Find("PauseQuitMenu/Content/Buttons").Cast<Transform>().ToArray();
	}

	static string Title(Transform button)
	{
		return button.Find("Text").GetComponent<Text>().text;
	}

	// An event scene loaded for a date range; the seasonal scenes are engine scenes, so a built scene stands in.
	static States Event(string scene, DateTime begin, DateTime end)
	{
		// Only the day and month of begin and end go into the range, and their year is dropped.
		return new States { sceneName = scene, beginDate = new[] { new Date { day = begin.Day, month = begin.Month } }, endDate = new[] { new Date { day = end.Day, month = end.Month } } };
	}

	[Fact]
	public void SeasonalSceneLoadsForTodayAndIsUnloadedBeforeThePauseMenuQuitLeavesTheGarage()
	{
		TrackRig.Managers(typeof(InputManager));
		var events = new GameObject("EventsObjectsEnabler").AddComponent<EventsObjectsEnabler>();
		DateTime today = DateTime.Today;
		// Shed's range is today only and Junkyard's is tomorrow only, so only Shed may be loaded.
		Rig.Set(events, "states", new[] { Event("Shed", today, today), Event("Junkyard", today.AddDays(1), today.AddDays(1)) });
		Player.RunFrames(2);
		Assert.True(SceneManager.GetSceneByName("Shed").isLoaded);
		Assert.False(SceneManager.GetSceneByName("Junkyard").isLoaded);
		// The active scene is still the unnamed one, and the loop below uses that empty name to
		// detect the scene change.
		Assert.Equal("", SceneManager.GetActiveScene().name);
		Transform[] buttons = Pause();
		Assert.Equal(new[] { "Save and quit to menu", "Quit to menu", "Continue" }, buttons.Select(Title));
		Assert.Equal("Pause", UIManager.Get().transform.Find("PauseQuitMenu/Content/TextBG/Text").GetComponent<Text>().text);
		// Index 1 is "Quit to menu" in the list checked above.
		TrackRig.Accept(buttons[1]);
		bool unloaded = false;
		// Before each frame, while the unnamed scene is still active (capped at 200 frames), the
		// loop records whether Shed is already unloaded. The last sample therefore shows that Shed
		// was gone before the switch.
		for (int i = 0; i < 200 && SceneManager.GetActiveScene().name == ""; i++)
		{
			unloaded = !SceneManager.GetSceneByName("Shed").isLoaded;
			Player.RunFrames(1);
		}
		Assert.True(unloaded);
		Assert.Equal("Menu", Player.Run(300));
	}

	[Fact]
	public void SalonPauseMenuGoesBackToTheGarageAndForgetsTheSelectedCar()
	{
		Scene(SceneType.Salon);
		// These are non-empty before the click, so the asserts at the end show that the button
		// cleared them.
		GlobalData.SelectedCarLoader = "CarLoader";
		GlobalData.TestToShow = "ExamineReport";
		Transform[] buttons = Pause();
		Assert.Equal(new[] { "Back to the garage", "Continue" }, buttons.Select(Title));
		TrackRig.Accept(buttons[0]);
		Assert.Equal("garage", Player.Run(300));
		Assert.Equal("", GlobalData.SelectedCarLoader);
		Assert.Equal("", GlobalData.TestToShow);
	}

	[Fact]
	public void ContinueClosesThePauseMenu()
	{
		Scene(SceneType.Garage);
		Transform[] buttons = Pause();
		Assert.True(UIManager.Get().IsActive("PauseQuitMenu"));
		// Index 2 is "Continue" in the three-button garage menu.
		TrackRig.Accept(buttons[2]);
		Player.RunFrames(20);
		Assert.False(UIManager.Get().IsActive("PauseQuitMenu"));
	}
}

/*
 * Sets up the test-track scene. Prepare builds one checklist row per test under CanvasDrive,
 * resets the tests and activates only the first, loads the car, switches to driving mode, then
 * fades in and shows a tutorial. Tests run in list order: DoneTest ticks a row and activates the
 * next test, and after the last one it returns to the garage. ReturnToGarage offers to finish the
 * tutorial when tutorials remain and every test is done; otherwise it loads the garage. Restart
 * destroys the rows and runs Prepare again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestTrackManager : TrackManager
{
	[SerializeField]
	private GameObject CanvasDrive;

	[SerializeField]
	private List<TestOnTestTrack> ListOfTestOnTestTrack;

	private List<Transform> ListOfTestGUI;

	private void Start()
	{
		TrackManager.Instance = this;
		base.StartCoroutine(Prepare());
	}

	public override IEnumerator Prepare()
	{
		// Waits until the inherited restarting flag clears before rebuilding.
		while (restarting)
		{
			yield return new WaitForEndOfFrame();
		}
		// The base preparation runs as a separate coroutine, so this one continues without waiting
		// for it.
		StartCoroutine(base.Prepare());

		var checkListItem = Resources.Load<GameObject>("UI/CheckListItem");
		int index = 0;
		ListOfTestGUI = new List<Transform>();
		index = 0;
		while (index < ListOfTestOnTestTrack.Count)
		{
			var newCheckListItem = UnityEngine.Object.Instantiate(checkListItem, CanvasDrive.transform.Find("TestDriveCheckList/Items"));
			newCheckListItem.transform.Find("Text").GetComponent<Text>().text = Localization.Instance.Get("GUI_" + ListOfTestOnTestTrack[index].gameObject.name);
			ListOfTestGUI.Add(newCheckListItem.transform);
			// Each test stores its list position, which matches its row in ListOfTestGUI.
			ListOfTestOnTestTrack[index].Index = index;
			ListOfTestOnTestTrack[index].gameObject.SetActive(false);
			index++;
		}
		// Second pass: BrakeTest and SuspensionTest are reloaded, the suspension test's first
		// element is re-enabled, and every row shows ImgOFF.
		index = 0;
		while (index < ListOfTestOnTestTrack.Count)
		{
			ListOfTestOnTestTrack[index].gameObject.SetActive(false);
			if ((bool)ListOfTestOnTestTrack[index].gameObject.GetComponent<BrakeTest>())
			{
				ListOfTestOnTestTrack[index].gameObject.GetComponent<BrakeTest>().Reload();
			}
			else if ((bool)ListOfTestOnTestTrack[index].gameObject.GetComponent<SuspensionTest>())
			{
				ListOfTestOnTestTrack[index].gameObject.GetComponent<SuspensionTest>().Reload();
				ListOfTestOnTestTrack[index].gameObject.GetComponent<SuspensionTest>().testElementsList[0].gameObject.SetActive(true);
			}
			ListOfTestGUI[index].Find("ImgON").gameObject.SetActive(false);
			ListOfTestGUI[index].Find("ImgOFF").gameObject.SetActive(true);
			index++;
		}
		// Needs at least one test; with an empty list this index throws.
		ListOfTestOnTestTrack[0].gameObject.SetActive(true);
		StartCoroutine(carPhysics.LoadCar());
		GameMode.Get().SetCurrentMode(gameMode.CarDrive);
		SceneLoader.BlockProgress = false;
		GameManager.IsGameReady = true;
		// The fade-in starts two seconds after the game is marked ready, and the tutorial waits
		// for the fade to finish plus one frame.
		yield return new WaitForSeconds(2f);
		ScreenFader.Get().NormalFadeOut();
		while (ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		Singleton<TutorialManager>.Instance.ShowTutorial(4);
	}

	public override IEnumerator Restart()
	{
		StartCoroutine(base.Restart());
		if (ListOfTestGUI.Count > 0)
		{
			for (int index = 0; index < ListOfTestGUI.Count; index++)
			{
				Destroy(ListOfTestGUI[index].gameObject);
			}
		}
		// Prepare assigns a new ListOfTestGUI, so the destroyed rows are dropped.
		StartCoroutine(Prepare());
		yield break;
	}

	public void DoneTest(int index)
	{
		ListOfTestOnTestTrack[index].gameObject.SetActive(false);
		ListOfTestGUI[index].Find("ImgON").gameObject.SetActive(true);
		ListOfTestGUI[index].Find("ImgOFF").gameObject.SetActive(false);
		// This is true while a later test exists. With 3 tests, finishing index 1 activates index
		// 2, and finishing index 2 returns to the garage.
		if (ListOfTestOnTestTrack.Count - index > 1)
		{
			ListOfTestOnTestTrack[index + 1].gameObject.SetActive(true);
		}
		else
		{
			ReturnToGarage();
		}
	}

	/// <summary>
	/// A test counts as done once its GameObject is inactive, so the result is true only when every
	/// test is inactive.
	/// </summary>
	public bool TestIsComplete()
	{
		foreach (TestOnTestTrack item in ListOfTestOnTestTrack)
		{
			if (item.gameObject.activeSelf)
			{
				return false;
			}
		}
		return true;
	}

	public override void ReturnToGarage()
	{
		base.ReturnToGarage();
		AchievementSystem.Get().IncrementStat(AchievementStats.TakeTestDrive);
		// The stat above is incremented on every return. The FinishTutorial ask window carries a
		// delegate that deletes the save, resets and saves upgrades, completes all tutorials,
		// clears the selected car and test, and loads the garage.
		if ((bool)Singleton<TutorialManager>.Instance && !Singleton<TutorialManager>.Instance.AllTutorialsComplete() && TestIsComplete())
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			System.Action tmpAction = delegate
			{
				ProfileManager.Get().DeleteSave();
				Singleton<UpgradeSystem>.Instance.Reset();
				Singleton<UpgradeSystem>.Instance.Save();
				Singleton<TutorialManager>.Instance.CompleteAllTutorials();
				bool val = Singleton<TutorialManager>.Instance.Save();
				GlobalData.SelectedCarLoader = string.Empty;
				GlobalData.TestToShow = string.Empty;
				GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage);
			};
			NewHash tableToSend = new NewHash("WindowType", "FinishTutorial", "Type", "RunAction", "Action", tmpAction);
			UIManager.Get().ShowAskWindow(tableToSend);
		}
		else
		{
			// Leaving before every test is done clears TestToShow.
			if (!TestIsComplete())
			{
				GlobalData.TestToShow = string.Empty;
			}
			GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage);
		}
	}
}

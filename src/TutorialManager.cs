/*
 * Tracks which of 20 tutorials have been shown, with one flag per id, saved per selected profile
 * in "tutorial.dat". ShowTutorial opens the tutorial window once and marks the id, so later calls
 * for it do nothing. Save and Load copy the array to and from the profile data.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager> {

	private bool[] Tutorials = new bool[20];

	public TutorialManager () {
	}

	public bool TutorialIsComplete(int id) {
		return Tutorials[id];
	}

	/// <summary>
	/// Returns false at the first unset flag, and true only when every flag is set.
	/// </summary>
	public bool AllTutorialsComplete() {
		foreach (bool tutorialsCompleted in Tutorials) {
			if (!tutorialsCompleted) {
				return tutorialsCompleted;
			}
		}
		return true;
	}

	public void ShowTutorial(int id) {
        if(TutorialIsComplete(id)) {
            return;
        }


        UIManager.Get ().SetToTutorialWindow (id);
		UIManager.Get ().Show ("TutorialWindow");
		Tutorials[id] = true;

	}

	public void CompleteAllTutorials() {
		for (int i = 0; i < Tutorials.Length; i++) {
			Tutorials[i] = true;
		}
	}

	public void DisableAllTutorials() {
		for (int i = 0; i < Tutorials.Length; i++) {
			Tutorials[i] = false;
		}
	}

	public bool Save ()
	{
		var tutorialData = new NewTutorialManagerData();
		tutorialData.tutorials = Tutorials;

		return tutorialData.Save (ProfileManager.Get().GetSelectedProfile (), "tutorial.dat");
	}
	
	public void Load()
	{		
		var tutorialData = new NewTutorialManagerData ();
		tutorialData = tutorialData.Load (ProfileManager.Get ().GetSelectedProfile (), "tutorial.dat");

		Tutorials = tutorialData.tutorials;
	}
}

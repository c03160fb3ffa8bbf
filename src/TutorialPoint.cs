using UnityEngine;

/// <summary>
/// Put on an interactive object: hovering it opens its tutorial once.
/// </summary>
public class TutorialPoint : MonoBehaviour
{
	[SerializeField]
	private int tutorialID;

	public void ShowTutorialWindow()
	{
		Singleton<TutorialManager>.Instance.ShowTutorial(tutorialID);
	}
}

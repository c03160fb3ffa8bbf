/*
 * Turns a difficulty level into a localization key and returns the text that Localization.Instance
 * gives for that key.
 */
using UnityEngine;

public class DifficultyHelper : Singleton<DifficultyHelper>
{
	public DifficultyHelper()
	{
	}

	public string DifficultyLevelToString(DifficultyLevel difficultyLevel)
	{
		string text = string.Empty;
		// Normal, Expert and Sandbox each have their own key; any other level passes string.Empty
		// on to Localization unchanged.
		if (difficultyLevel != DifficultyLevel.Normal)
		{
			if (difficultyLevel != DifficultyLevel.Expert)
			{
				if (difficultyLevel == DifficultyLevel.Sandbox)
				{
					text = "GUI_Difficulty_Sandbox";
				}
			}
			else
			{
				text = "GUI_Difficulty_Expert";
			}
		}
		else
		{
			text = "GUI_Difficulty_Normal";
		}
		return Localization.Instance.Get(text);
	}
}

/*
 * Lets a tester choose a level in the Inspector and tick changeDifficulty; on the next frame the
 * level is set and activated, and the tick is cleared.
 */
using UnityEngine;

public class DifficultyTest : MonoBehaviour
{
	public DifficultyTest()
	{
	}

	private void Update()
	{
		if (this.changeDifficulty)
		{
			Singleton<DifficultyManager>.Instance.SetDifficultyLevel(this.newDifficulty);
			Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();
			this.changeDifficulty = false;
		}
	}

	public bool changeDifficulty;

	public DifficultyLevel newDifficulty;
}

/*
 * Scrolls a scrollbar from 1 to 0 and back forever via a LeanTween ping-pong when content
 * overflows, and cancels that and resets to 1 on target change or destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobTextScroller : MonoBehaviour
{
	[SerializeField]
	private Scrollbar scrollbar;

	private void OnUpdateTween(float val)
	{
		scrollbar.value = val;
	}

	private void OnHover()
	{
		if (!Mathf.Approximately(scrollbar.size, 1f))
		{
			// The duration is 2 divided by the handle size, so a smaller handle (more content)
			// scrolls slower: a size of 0.5 gives 4 seconds per sweep.
			LeanTween.value(base.gameObject, OnUpdateTween, 1f, 0f, 2f / scrollbar.size).setLoopPingPong(-1);
		}
	}

	private void OnChangeTarget()
	{
		LeanTween.cancel(base.gameObject);
		scrollbar.value = 1f;
	}

	private void OnDestroy()
	{
		LeanTween.cancel(base.gameObject);
		scrollbar.value = 1f;
	}
}

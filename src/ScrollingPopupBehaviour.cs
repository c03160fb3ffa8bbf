/*
 * Auto-scrolls a popup's text by waiting one second, stepping the scrollbar from 0 to 0.99 in 100
 * steps, waiting again, then destroying the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScrollingPopupBehaviour : MonoBehaviour {
	public Scrollbar scrollbar;
	const float CONST_BLOCK_TIME = 1f;
	float width;



	private void Awake () {
		var textTansform = transform.Find ("ScrollingText/Text").transform as RectTransform;
		width = textTansform.rect.width;
		// The step delay in seconds grows with text width: 500 units gives 0.05 s per step, or 5 s
		// over the 100 steps.
		width *= 0.0001f;
		StartCoroutine (countTime ());
	}

	public IEnumerator countTime(){
		yield return new WaitForSeconds (CONST_BLOCK_TIME);
		StartCoroutine (scrollText ());
	}

	public IEnumerator scrollText() {
		for(int i = 0; i <100; i++){
			scrollbar.value = 0.01f*i;
			yield return new WaitForSeconds(width);
		}
		yield return new WaitForSeconds (CONST_BLOCK_TIME);
		Destroy (this.gameObject);
	}
}

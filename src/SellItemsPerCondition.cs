/*
 * Runs a condition slider and its percentage label for a selling panel. The slider's change
 * listener keeps the label in sync, while buttons or held arrows nudge the value. Enabling the
 * panel hands input to its UIListManager in place of the inventory grid. The arrow Down/Up methods
 * record press state and hold time for other code to poll.
 */
using UnityEngine;
using UnityEngine.UI;

using Rewired;


public class SellItemsPerCondition : MonoBehaviour {
	private bool rightPress = false;
	private bool leftPress = false;
	public float waitTime = 0f;

	private void Awake () {
		// Sets the label to the slider's starting value before any change happens.
		ValueChangeCheck();
		transform.Find("SliderToSetCondition").GetComponent<Slider> ().onValueChanged.AddListener ((val) =>  {
			ValueChangeCheck ();
		});
	}

	void OnEnable () {
		UIListManager listManager = GetComponent<UIListManager>();
		
		if (listManager == null) return;
		
		UIManager.Get().EnableInventoryGridManager (false);
		listManager.SetEnabled(true);
	}
	
	void OnDisable () {
		UIListManager listManager = GetComponent<UIListManager>();
		
		if (listManager == null) return;
		
		listManager.SetEnabled(false);
	}

	public void ValueChangeCheck(){
		transform.Find ("ConditionText").GetComponent<Text> ().text = transform.Find("SliderToSetCondition").GetComponent<Slider>().value.ToString()+"%";
	}

	public void AddValueToSlider(float x) {
		// Multiplying by deltaTime*60 makes a per-frame call move about x per sixtieth of a second
		// at any frame rate.
		transform.Find ("SliderToSetCondition").GetComponent<Slider> ().value += x*Time.deltaTime*60;
	}
	public void SubstractValueToSlider(float x) {
		transform.Find ("SliderToSetCondition").GetComponent<Slider> ().value -= x*Time.deltaTime*60;
	}
	public void AddValueToSliderOnce() {
		transform.Find ("SliderToSetCondition").GetComponent<Slider> ().value += 1f;
		ValueChangeCheck ();
	}
	public void SubValueFromSliderOnce() {
		transform.Find ("SliderToSetCondition").GetComponent<Slider> ().value -= 1f;
		ValueChangeCheck ();
	}

	public void DownRightArrow() {
		// Grows only if called every frame while held; the matching Up method resets it.
		waitTime += Time.deltaTime;
		rightPress = true;
	}
	public void UpRightArrow() {
		waitTime = 0f;
		rightPress = false;
	}

	public void DownLeftArrow() {
		waitTime += Time.deltaTime;
		leftPress = true;
	}
	public void UpLeftArrow() {
		waitTime = 0f;
		leftPress = false;
	}

	public bool GetRightPress(){
		return rightPress;
	}
	public bool GetLeftPress(){
		return leftPress;
	}
}

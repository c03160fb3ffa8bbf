/*
 * Fills version dropdowns with one option per configuration of a car, looked up by ID in the
 * bundle loader's car list. Both fill methods first reset the dropdown to index 0 through
 * UpdateConfigVersion, which keeps the change listeners from firing, and only then rebuild the
 * options. Other helpers toggle button state, forward calls to child windows found by name, and
 * re-run a ContentSizeFitter's layout one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour {
	
	public void PrepareCarVersionUIElement(Dropdown dropdown, ShowroomButton button, string carToLoad) {
		CarConfigData carData = Singleton<CarBundleLoader>.Instance.CarNames ().Find(x => x.CarID == carToLoad);

		// In console mode a car with at most one configuration only gets its button disabled, and
		// the dropdown is left untouched.
		if (GameSettings.ConsoleMode && carData != null && carData.AmountOfConfigs <= 1) {
			button.gameObject.GetComponent<Button> ().interactable = false;
			return;
		}

		if (GameSettings.ConsoleMode) {
			button.gameObject.GetComponent<Button>().interactable = true;
		}

		UpdateConfigVersion (dropdown);

		dropdown.options.Clear ();
		List<Dropdown.OptionData> entryList = new List<Dropdown.OptionData>();

		// An unknown car ID leaves the dropdown empty, because its options were already cleared
		// above.
		if(carData == null){
			Debug.LogWarning("This car does not exist");
			return;
		}  

		// With AmountOfConfigs = 3 this adds the names for indices 0, 1 and 2, so option i matches
		// config i.
		for (int index = 0; index < carData.AmountOfConfigs; index++) {
			entryList.Add(new Dropdown.OptionData(Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carToLoad, index)));
		}
		dropdown.AddOptions(entryList);
	}

	public void SetActiveButton(Button button, bool active = true) {
		try {
			// If ButtonAction is missing, this line throws, so button.interactable below is never
			// set; the exception is only logged.
			button.GetComponent<ButtonAction>().interactable = active;			
			button.interactable = active;
		} catch (Exception exc) {
			Debug.Log(exc.Message + "  Nie ma na obiekcie " + button.name);
		}
	}

	public void PrepareCarVersionDropdown(Dropdown dropdown, string carToLoad) {
		CarConfigData carData = Singleton<CarBundleLoader>.Instance.CarNames().Find (x => x.CarID == carToLoad);		
		UpdateConfigVersion(dropdown);
		
		dropdown.options.Clear();
		List<Dropdown.OptionData> entryList = new List<Dropdown.OptionData>();

		if(carData == null){
			Debug.LogWarning("This car does not exist");
			return;
		} 
		
		for(int index = 0; index < carData.AmountOfConfigs; index++){
			entryList.Add(new Dropdown.OptionData(Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carToLoad, index)));
		}
		dropdown.AddOptions(entryList);
		
	}


	public void UpdateConfigVersion(Dropdown dropdown){
		// Swapping in an empty event means setting value to 0 does not notify the real listeners,
		// which are restored afterwards.
		Dropdown.DropdownEvent dummy = new Dropdown.DropdownEvent ();
		Dropdown.DropdownEvent holder = dropdown.onValueChanged;
		dropdown.onValueChanged = dummy;

		dropdown.value = 0;

		dropdown.onValueChanged = holder;
	}

	public void SetCarLoaderOnCarLocationAskWindow(CarLoader carLoader){
		transform.Find("CarLocationAskWindow").GetComponent<CarLocationAskWindow>().SetCarLoader(carLoader);
	}

	public IEnumerator RefreshContentSizeFiter(ContentSizeFitter csf) {
		if (csf == null) {
			yield break;
		}
		// Must be run with StartCoroutine; disabling the fitter and re-enabling it after the frame
		// ends makes it recompute the size.
		csf.enabled = false;
		yield return new WaitForEndOfFrame();
		csf.enabled = true;
	}

	public void SetCarInfoIODescription() {

		transform.Find("CarInfo").GetComponent<CarInfoWindow>().SetIODescription();
	}

}

/*
 * Shows a small window asking where a car goes: the parking lot or the garage. SetCarLoader gives
 * both buttons the same car and the "BuyCar" type, with different PositionTo values, and turns off
 * any destination that has no room. Show and Hide tween the window height between 0 and 100 and
 * its alpha over 0.2 seconds. The active flag and OnActiveStateChanged change only when a tween
 * finishes. In console mode, Update maps submit to the garage button and cancel to the parking
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarLocationAskWindow : MonoBehaviour
{
	/// <summary>
	/// Set only in the tween completion callbacks, so it stays false while the window is still
	/// opening and true until closing has finished.
	/// </summary>
	private bool isEnabled;
	/// <summary>
	/// Invoked without a null check, so a listener must be assigned before Show or Hide completes
	/// their tweens.
	/// </summary>
	public System.Action<UIWindows, bool> OnActiveStateChanged;
    public void Show()
    {
        // Show turns Button.enabled back on here because Hide turns it off. The interactable flags
        // stay as SetCarLoader left them.
        UIManager.Get().SetBlocker(transform);
        // Stops any running Hide tween so its completion cannot set the window inactive after this
        // Show.
        LeanTween.cancel(gameObject);
		transform.Find("ParkingButton").GetComponent<Button>().enabled = true;
		transform.Find("GarageButton").GetComponent<Button>().enabled = true;
        var rt = GetComponent<RectTransform>();
        // Grows the height from 0 to 100 while the alpha tween below fades in. Input stays blocked
        // until the height tween completes.
        LeanTween.value(gameObject, 0, 100, 0.2f).setOnUpdate((float val) =>
        {
            rt.sizeDelta = rt.sizeDelta.SetY(val);

        }).setOnComplete(() =>
        {
			isEnabled = true;
			OnActiveStateChanged(UIWindows.CarLocationAskWindow, true);
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            if(GameSettings.ConsoleMode)
            {
                SetCarLocationIODescription();
            }
        });
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.2f);
        GameMode.Get().SetCurrentMode(gameMode.UI);
    }

    /// <summary>
    /// Picks the console hint from free space. Both available gives the All hint, garage only gives
    /// Garage, and parking only gives Parking. For example, 0 free garage places with parking not
    /// full gives the Parking hint. If neither has room, nothing is set and the previous
    /// description remains.
    /// </summary>
    void SetCarLocationIODescription()
    {
        int freeSpacesInGarage = CarPlaceManager.GetAmountOfFreePlacesInGarage();
        bool isParkingFull = CarPlaceManager.ParkingIsFull();

        if(freeSpacesInGarage > 0 && !isParkingFull)
        {
            UIManager.Get().SetIODescription("", UIHelper.CarLocationAskAll);
        }
        else if (freeSpacesInGarage > 0)
        {
            UIManager.Get().SetIODescription("", UIHelper.CarLocationAskGarage);
        }
        else if (!isParkingFull)
        {
            UIManager.Get().SetIODescription("", UIHelper.CarLocationAskParking);
        }
    }

    public void Hide()
    {
        LeanTween.cancel(gameObject);
        // Input is cut off at once, before the shrink animation, so a button cannot be pressed
        // while the window is closing.
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        var rt = GetComponent<RectTransform>();
        LeanTween.value(gameObject, 100, 0, 0.2f).setOnUpdate((float val) =>
        {
            rt.sizeDelta = rt.sizeDelta.SetY(val);

        }).setOnComplete(() =>
        {
			// Runs only when the 0.2 second shrink finishes. A Show call in between cancels this
			// tween, so the window is not marked inactive.
			isEnabled = false;
			OnActiveStateChanged(UIWindows.CarLocationAskWindow, false);
			transform.Find("ParkingButton").GetComponent<Button>().enabled = false;
			transform.Find("GarageButton").GetComponent<Button>().enabled = false;
            if(GameSettings.ConsoleMode)
            {
                UIManager.Get().SetIODescription("", UIHelper.None);
            }
        });
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.2f);

    }

    /// <summary>
    /// Each check repeats the free-space test that SetCarLoader used, so a button press is
    /// simulated only while its destination still has room. Submit and cancel are tested
    /// separately, so both can fire in the same frame.
    /// </summary>
    private void Update()
    {
        if(!GameSettings.ConsoleMode || !isEnabled)
        {
            return;
        }
        if(Singleton<InputManager>.Instance.UISubmitButtonDown() && CarPlaceManager.GetAmountOfFreePlacesInGarage() > 0)
        {
            transform.Find("GarageButton").GetComponent<ButtonAction>().SimulateClick();
        }
        if (Singleton<InputManager>.Instance.UICancelButtonDown() && !CarPlaceManager.ParkingIsFull())
        {
            transform.Find("ParkingButton").GetComponent<ButtonAction>().SimulateClick();
        }
    }

	public bool IsActive() {
		return isEnabled;
	}

    /// <summary>
    /// The two hashes differ only in PositionTo. Whichever button is pressed later carries this car
    /// and its destination.
    /// </summary>
    public void SetCarLoader(CarLoader carLoader)
    {
        var hash = new NewHash(new object[] {
			"WindowType", "CarLocationAskWindow",
			"Type", "BuyCar",
			"PositionTo", "Parking",
			"CarLoader", carLoader
		});
		transform.Find("ParkingButton").GetComponent<ButtonAction>().Set(hash);
		hash = new NewHash(new object[] {
			"WindowType", "CarLocationAskWindow",
			"Type", "BuyCar",
			"PositionTo", "Garage",
			"CarLoader", carLoader
		});
		transform.Find("GarageButton").GetComponent<ButtonAction>().Set(hash);

        // Both flags are reset to true first, so a button disabled for an earlier car comes back
        // when space is now available. ButtonAction and Button are kept in step.
        transform.Find("ParkingButton").GetComponent<ButtonAction>().interactable = true;
        transform.Find("ParkingButton").GetComponent<Button>().interactable = true;
        if(CarPlaceManager.ParkingIsFull())
        {
            transform.Find("ParkingButton").GetComponent<ButtonAction>().interactable = false;
            transform.Find("ParkingButton").GetComponent<Button>().interactable = false;
        }

        Debug.Log(CarPlaceManager.GetAmountOfFreePlacesInGarage());
        transform.Find("GarageButton").GetComponent<ButtonAction>().interactable = true;
        transform.Find("GarageButton").GetComponent<Button>().interactable = true;
        // Uses <= 0 rather than == 0, so any non-positive count from CarPlaceManager disables the
        // garage.
        if (CarPlaceManager.GetAmountOfFreePlacesInGarage() <= 0)
        {
            transform.Find("GarageButton").GetComponent<ButtonAction>().interactable = false;
            transform.Find("GarageButton").GetComponent<Button>().interactable = false;
        }
    }
}

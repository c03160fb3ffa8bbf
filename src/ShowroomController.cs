/*
 * Runs the showroom scene's UI by binding each panel button to an action on a CarLoader and by
 * switching car versions behind screen fades. Awake holds back scene-loading progress. Start runs
 * Init, which blacks out the screen, switches to UI mode, binds the buttons, releases the loader
 * and fades in after two seconds. The body, explode, paint, rust and sit-inside actions return
 * early while the "ShowroomSelectCar" window is active, so the car-selection menu locks them out.
 * The carVersion field is reset to 0 by PrepareCarForShowRoom and set by RunChangeCarVersion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowroomController : MonoBehaviour {

	[SerializeField] private Button ButtonShowHideBody = null;
	[SerializeField] private Button ButtonExplodeCar = null;
	[SerializeField] private Button ButtonChooseCar = null;
	[SerializeField] private Button ButtonChangeColor = null;
	[SerializeField] private Button ButtonShowRust = null;
	[SerializeField] private Button ButtonSitInside = null;
	[SerializeField] private ShowroomButton ButtonCarVersion = null;
	[SerializeField] private Dropdown DropdownVersion = null;
	[SerializeField] private Button ButtonExit = null;
	[SerializeField] private GameObject carPaitMenu = null;

	[SerializeField] private Text carInfo_carName = null;

	/// <summary>
	/// Index of the version last applied by RunChangeCarVersion and read back through
	/// GetCarVersion.
	/// </summary>
	private int carVersion = 0;
	[SerializeField] private CarLoader carLoader = null;

	public string GetCarToLoad(){
		return carLoader.carToLoad;
	}

	/// <summary>
	/// Awake runs before any Start, so the scene loader is held and the game is marked not ready
	/// until Init has bound every button.
	/// </summary>
	void Awake(){
		SceneLoader.BlockProgress = true;
		GameManager.IsGameReady = false;
	}

	void Start () {

		StartCoroutine(Init());

	}

	IEnumerator Init () {

		ScreenFader.Get().SetBlack();
		GameMode.Get().SetCurrentMode(gameMode.UI);

		PrepareButtons();

		GameManager.IsGameReady = true;

		SceneLoader.BlockProgress = false;

		GameManager.IsGameReady = true;

		// The scene stays black for two seconds after the loader is released, and only then fades
		// in.
		yield return new WaitForSeconds (2.0f);

		ScreenFader.Get().NormalFadeOut();


	}

	void PrepareButtons () {
		
		// Looked up once here and captured by the paint closure below, which looks it up again if
		// it is null.
		UIListManager carPaintList = carPaitMenu.transform.parent.Find("ShowroomPanel/Buttons").GetComponent<UIListManager>();
	
		System.Action actionShowHideBody = delegate () {
			if (UIManager.Get().IsActive("ShowroomSelectCar"))
				return;
			carLoader.SwitchBody();
		};
		// NewHash takes alternating keys and values for ButtonAction.Set, where "Action" is the
		// delegate the button runs when clicked.
		NewHash ButtonShowHideBodyArgs = new NewHash (
			"WindowType", "ShowroomPanel", 
			"Type", "ButtonShowroom", 
			"Action", actionShowHideBody); 

		ButtonShowHideBody.gameObject.GetComponent<ButtonAction>().Set (ButtonShowHideBodyArgs);

		System.Action actionExplodeCar = delegate () {
			if (UIManager.Get().IsActive("ShowroomSelectCar"))
				return;
			carLoader.ExplodeCar();
		};
		NewHash buttonExplodeCarArgs = new NewHash (
			"WindowType", "ShowroomPanel", 
			"Type", "ButtonShowroom", 
			"Action", actionExplodeCar); 

		ButtonExplodeCar.gameObject.GetComponent<ButtonAction>().Set (buttonExplodeCarArgs); 

		// Toggles the selection window. When opening, it tells PrepareSelectCarMenu whether a car
		// is already set in carToLoad.
		System.Action actionChooseCar = delegate () {
			if(UIManager.Get().IsActive("ShowroomSelectCar")){

				// close
				UIManager.Get().Hide("ShowroomSelectCar");

			}else{

				// open
				StartCoroutine(UIManager.Get().PrepareSelectCarMenu (!string.IsNullOrEmpty(carLoader.carToLoad)));
			}
		};
		NewHash buttonActionChooseCar = new NewHash (
			"WindowType", "ShowroomPanel", 
			"Type", "ButtonShowroom", 
			"Action", actionChooseCar); 

		ButtonChooseCar.gameObject.GetComponent<ButtonAction>().Set (buttonActionChooseCar); 

		// Called once during setup, so the selection window opens as the scene starts if it is not
		// already active.
		actionChooseCar();



		System.Action actionChangeColor = delegate () {
			if (UIManager.Get().IsActive("ShowroomSelectCar"))
				return;

			// Only one list takes input at a time. Closing hides the paint menu and re-enables the
			// main button list. Opening prepares the paint, deselects and disables the main list,
			// then enables the paint menu's Content list.
			if (carPaitMenu.activeSelf) {

				if(carPaintList == null)
					carPaintList = carPaitMenu.transform.parent.Find("ShowroomPanel/Buttons").GetComponent<UIListManager>();
				carPaintList.SetEnabled(true);
				carPaitMenu.SetActive (false);


				UIManager.Get().SetWindowActive (UIWindows.CarPaintMenu, false);

			} else {

				GetComponent<CarPaintLogic> ().PrepareCarPaint ();

				if(carPaintList == null)
					carPaintList = carPaitMenu.transform.parent.Find("ShowroomPanel/Buttons").GetComponent<UIListManager>();
				if(carPaintList != null){
					carPaintList.DeselectCurrent();
				carPaintList.SetEnabled(false);
				}
				carPaitMenu.transform.Find("Content").GetComponent<UIListManager>().SetEnabled(true);

				carPaitMenu.SetActive (true);

				UIManager.Get().SetWindowActive (UIWindows.CarPaintMenu, true);
			}

		};
		NewHash buttonActionColor = new NewHash (
			                         "WindowType", "ShowroomPanel", 
			                         "Type", "ButtonShowroom", 
			                         "Action", actionChangeColor); 

		ButtonChangeColor.gameObject.GetComponent<ButtonAction>().Set (buttonActionColor); 




		System.Action actionShowRust = delegate () {
			if (UIManager.Get().IsActive("ShowroomSelectCar"))
				return;
			// Rust cannot be toggled while the car is exploding. If the body is hidden, it is
			// shown again before the rust state is switched.
			if (carLoader.IsExploding)
				return;

			if (carLoader.IsBodyHidden ())
				carLoader.SwitchBody ();

			carLoader.SwitchRusted();
		};
		NewHash ButtonShowRustArgs = new NewHash (
			"WindowType", "ShowroomPanel", 
			"Type", "ButtonShowroom", 
			"Action", actionShowRust); 

		ButtonShowRust.gameObject.GetComponent<ButtonAction>().Set (ButtonShowRustArgs); 

		System.Action actionSitInside = delegate () {
			if (UIManager.Get().IsActive("ShowroomSelectCar"))
				return;
			if (carLoader.IsBodyHidden ())
				carLoader.SwitchBody ();
			carPaitMenu.SetActive (false);
			UIManager.Get().Hide("ShowroomSelectCar");
			// Handedness is passed as the inverse of GetRightHandDrive, and the mode is Interior.
			// After this the 3D cursor is turned off, and pointer-exit is sent by hand to both
			// ButtonAction and Button to clear the button's hover state.
			StartCoroutine( GameScript.Get().SitInside(carLoader, !carLoader.GetRightHandDrive(), gameMode.Interior));
			Cursor3D.Get().SetCursorIsEnable(false);
			ButtonSitInside.GetComponent<ButtonAction>().OnPointerExit(null);
			ButtonSitInside.GetComponent<Button>().OnPointerExit(null);
		};
		NewHash ButtonSitInsideArgs = new NewHash (
			"WindowType", "ShowroomPanel", 
			"Type", "ButtonShowroom", 
			"Action", actionSitInside); 

		ButtonSitInside.gameObject.GetComponent<ButtonAction>().Set (ButtonSitInsideArgs); 

		// Exit has no delegate. It is set up as a "ChangeScene" button that targets the "Menu"
		// scene with SceneType.Menu.
		NewHash ButtonExitArgs = new NewHash (
			"WindowType", "ShowroomPanel", 
			"Type", "ChangeScene", 
			"NewScene", "Menu", 
			"SceneType", SceneType.Menu); 

		ButtonExit.gameObject.GetComponent<ButtonAction>().Set (ButtonExitArgs); 
	}



	public int GetCarVersion () {
		return carVersion;
	}

	public void PrepareCarVersionDropDown (string carToLoad) {
		Debug.Log ("PrepareCarVersionDropDown");
		UIManager.Get().PrepareCarVersionUIElement(DropdownVersion, ButtonCarVersion, carToLoad);
	}

	/// <summary>
	/// Closes an open paint menu and its window flag before the version reload starts.
	/// </summary>
	public void ChangeCarVersion (int index) {
		if (carPaitMenu.activeSelf) {
			carPaitMenu.SetActive (false);
			UIManager.Get ().SetWindowActive (UIWindows.CarPaintMenu, false);
		}

		StartCoroutine (RunChangeCarVersion (index));
	}

	/// <summary>
	/// Fades to black and waits for the fade to finish, stores the index, reloads carToLoad, and
	/// polls every frame until it is loaded. It then places the car, aims the orbit camera at the
	/// "model(Clone)" child with 0.4f, and resumes the camera. After one more frame it hides the
	/// version window in console mode and fades back in. Without a ScreenFader, both fades are
	/// skipped.
	/// </summary>
	public IEnumerator RunChangeCarVersion (int index) {

		if (ScreenFader.Get()) {
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning()) {
				yield return new WaitForEndOfFrame();
			}
		}

		carVersion = index;

		carLoader.ConfigVersion = index;
		StartCoroutine(carLoader.LoadCar (carLoader.carToLoad));
		// The coroutine stays in this loop until IsCarLoaded reports true.
		while(!carLoader.IsCarLoaded() ) {
			yield return new WaitForEndOfFrame();
		}
		carLoader.PlaceAtPosition();
		CameraOrbitShowroom objectCameraShowroom = Camera.main.GetComponent<CameraOrbitShowroom>();

		if (carLoader.GetRoot() != null && carLoader.GetRoot().transform.Find("model(Clone)") != null) {
			objectCameraShowroom.SetTarget(carLoader.GetRoot().transform.Find("model(Clone)").gameObject, 0.4f);
		}

		objectCameraShowroom.Resume();

		yield return new WaitForEndOfFrame();
		if(GameSettings.ConsoleMode )UIManager.Get().Hide("ShowroomCarVersion");


		if (ScreenFader.Get()) {
			ScreenFader.Get().NormalFadeOut();

		}

	}



	/// <summary>
	/// Uses the carLoader parameter, not the field. Sit-inside, explode and show/hide-body are
	/// interactable only when CarBundleLoader reports the car available. Both plates get the
	/// "California" texture and "SHOWROOM" text, with SetNewLicensePlateNumber called once with
	/// true and once with false.
	/// </summary>
	public void PrepareCarForShowRoom (CarLoader carLoader) {
		carVersion = 0;

		if(Singleton<CarBundleLoader>.Instance.CarIsAvailable(carLoader.carToLoad)){
			ButtonSitInside.gameObject.GetComponent<ButtonAction>().interactable = true;
			ButtonExplodeCar.gameObject.GetComponent<ButtonAction>().interactable = true;
			ButtonShowHideBody.gameObject.GetComponent<ButtonAction>().interactable = true;
		}else{
			ButtonSitInside.gameObject.GetComponent<ButtonAction>().interactable = false;
			ButtonExplodeCar.gameObject.GetComponent<ButtonAction>().interactable = false;
			ButtonShowHideBody.gameObject.GetComponent<ButtonAction>().interactable = false;
		}
		PrepareCarVersionDropDown (carLoader.carToLoad);
		carInfo_carName.text = carLoader.GetName();
		carLoader.ChangeLicencePlateTexture(carLoader.GetCarPart("license_plate_front"), "California");
		carLoader.ChangeLicencePlateTexture(carLoader.GetCarPart("license_plate_rear"), "California");
		carLoader.SetNewLicensePlateNumber("SHOWROOM", true);
		carLoader.SetNewLicensePlateNumber("SHOWROOM", false);

	}
}

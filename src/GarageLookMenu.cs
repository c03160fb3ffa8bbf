/*
 * Lets the player browse and apply a material option for each section of a garage model, reading
 * and changing state held by the shared GarageLook object. Show and Hide are coroutines. They wait
 * for the screen fader to finish, switch the canvas group and the main camera's scripts, and set
 * the game mode. Prepare resets the labels and copies saved choices into working copies. It also
 * wires the on-screen buttons to the same RunAction methods that Update calls from controller or
 * keyboard input. GarageLook.SelectSectionActive decides whether left and right step through
 * sections or through materials.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GarageLookMenu : MonoBehaviour
{
	[SerializeField]
	private Transform originalCameraPosition;

	/// <summary>
	/// Applied to the SectionName and SelectedOption labels to mark which of the two rows left and
	/// right currently change.
	/// </summary>
	[SerializeField]
	private Color SelectedTextColor;

	[SerializeField]
	private Color DeselectedTextColor;

	/// <summary>
	/// Makes repeated Show or Hide calls return at once, and makes Update ignore input while the
	/// menu is closed.
	/// </summary>
	private bool isEnabled;

	/// <summary>
	/// Raised near the start of Show and Hide with this window's id and its new open state.
	/// </summary>
	public System.Action<UIWindows, bool> OnActiveStateChanged;

	private static GarageLookMenu m_Instance = null;

	private static GarageLookMenu Get()
	{
		if (m_Instance == null)
		{
			m_Instance = (GarageLookMenu)UnityEngine.Object.FindObjectOfType(typeof(GarageLookMenu));
		}
		return m_Instance;
	}

	public IEnumerator Show()
	{
		if (isEnabled)
		{
			yield break;
		}
		isEnabled = true;
		OnActiveStateChanged(UIWindows.GarageLookMenu, true);
		Singleton<InputManager>.Instance.ChangeInput(isSelectEnabled: false, isSinglePlayerEnabled: false, isGarageEnabled: true);
		if ((bool)GameScript.Get())
		{
			GameScript.Get().CanOpenPieMenu = false;
		}
		// Polled once per end of frame, so the steps below run only after the fade-in has
		// finished.
		ScreenFader.Get().NormalFadeIn();
		while (ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		// Runs before the object is activated, so the labels and button actions are already set
		// when the canvas starts to appear.
		Prepare();
		base.gameObject.SetActive(value: true);
		// Cancels older tweens on this object first. Input and raycasts are enabled only when the
		// 0.2 s fade to alpha 1 completes.
		LeanTween.cancel(base.gameObject);
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete((System.Action<object>)delegate
		{
			GetComponent<CanvasGroup>().interactable = true;
			GetComponent<CanvasGroup>().blocksRaycasts = true;
		});
		GameMode.Get().SetCurrentMode(gameMode.UI);
		// The normal camera scripts stay off while GarageLook handles the camera; Hide turns them
		// back on.
		Camera.main.gameObject.GetComponent<CameraManager>().enabled = false;
		Camera.main.gameObject.GetComponent<FPSCamera>().enabled = false;
		GarageLook.Get().PrepareCamera();
		// In console mode Prepare hides the Apply and Reset buttons, so the console hint is used
		// instead.
		if (GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.ClickChangeCameraAcceptExit);
		}
		else
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.ClickChangeCamera);
		}
		ScreenFader.Get().NormalFadeOut();
	}

	public IEnumerator Hide()
	{
		if (!isEnabled)
		{
			yield break;
		}
		isEnabled = false;
		OnActiveStateChanged(UIWindows.GarageLookMenu, false);
		ScreenFader.Get().NormalFadeIn();
		while (ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		// Unlike Show, the canvas is switched off at once rather than tweened.
		LeanTween.cancel(base.gameObject);
		GetComponent<CanvasGroup>().alpha = 0f;
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		base.gameObject.SetActive(value: false);
		if ((bool)GameScript.Get())
		{
			GameScript.Get().CanOpenPieMenu = true;
		}
		Camera.main.gameObject.GetComponent<CameraManager>().enabled = true;
		Camera.main.gameObject.GetComponent<FPSCamera>().enabled = true;
		UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
		ScreenFader.Get().NormalFadeOut();
		GameMode.Get().SetCurrentMode(gameMode.Garage);
	}

	public bool IsActive()
	{
		return isEnabled;
	}

	/// <summary>
	/// Left takes precedence over right in the same frame. Up and down both toggle, because there
	/// are only two rows. Enter applies, which is the only way to apply in console mode.
	/// </summary>
	public void Update()
	{
		if (!isEnabled)
		{
			return;
		}
		if (Singleton<InputManager>.Instance.UIHorizontalButtonLeftDown())
		{
			RunActionPrevSection();
		}
		else if (Singleton<InputManager>.Instance.UIHorizontalButtonRightDown())
		{
			RunActionNextSection();
		}
		if (Singleton<InputManager>.Instance.UIVerticalButtonDownDown() || Singleton<InputManager>.Instance.UIVerticalButtonUpDown())
		{
			SwitchCategory();
		}
		if (Singleton<InputManager>.Instance.UIPaintshopChangeCamera())
		{
			GarageLook.Get().ChangeCamera();
		}
		if (Singleton<InputManager>.Instance.UIEnterButtonDown())
		{
			RunActionApply();
		}
	}

	public void SwitchCategory()
	{
		// Flips the row flag, then applies the matching colours and container position; the called
		// method writes the same flag value again.
		GarageLook.Get().SelectSectionActive = !GarageLook.Get().SelectSectionActive;
		if (GarageLook.Get().SelectSectionActive)
		{
			RunActionButtonSection();
		}
		else
		{
			RunActionButtonOption();
		}
	}

	public void Prepare()
	{
		// Each opening starts on section 0 with the section row selected.
		GarageLook.Get().SetCurrentSectionName(0);
		GarageLook.Get().SelectSectionActive = true;
		// Snaps the container without a tween; later row changes move it over 0.2 s.
		base.transform.Find("MainInfo/ButtonsContainer").position = base.transform.Find("MainInfo/ButtonSection").position;
		base.transform.Find("MainInfo/SectionName").gameObject.GetComponent<Text>().color = SelectedTextColor;
		base.transform.Find("MainInfo/SelectedOption").gameObject.GetComponent<Text>().color = DeselectedTextColor;
		base.transform.Find("MainInfo/SectionName").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GL_Section" + GarageLook.Get().GetCurrentSectionName());
		// Each section's working value is reset from its saved value, so choices browsed during an
		// earlier opening do not carry over.
		for (int i = 0; i < GarageLook.Get().Sections.Count; i++)
		{
			GarageLook.Get().Sections[i].copyWhichMaterial = GarageLook.Get().Sections[i].saveMaterial;
		}
		// The current section index doubles as a list index and a localization key suffix, e.g.
		// index 0 gives the key "GL_Section0".
		GarageLook.Get().WhichMaterial = GarageLook.Get().Sections[GarageLook.Get().GetCurrentSectionName()].copyWhichMaterial;
		base.transform.Find("MainInfo/SelectedOption").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GL_Option") + " " + GarageLook.Get().Sections[GarageLook.Get().GetCurrentSectionName()].copyWhichMaterial;
		System.Action action = delegate
		{
			RunActionButtonSection();
		};
		// Each button's action calls the same method that Update uses for the matching input.
		NewHash hash = new NewHash("WindowType", "GarageLookMenu", "Type", "RunAction", "Action", action);
		base.transform.Find("MainInfo/ButtonSection").GetComponent<ButtonAction>().Set(hash);
		System.Action action2 = delegate
		{
			RunActionButtonOption();
		};
		NewHash hash2 = new NewHash("WindowType", "GarageLookMenu", "Type", "RunAction", "Action", action2);
		base.transform.Find("MainInfo/ButtonOption").GetComponent<ButtonAction>().Set(hash2);
		System.Action action3 = delegate
		{
			RunActionApply();
		};
		NewHash hash3 = new NewHash("WindowType", "GarageLookMenu", "Type", "RunAction", "Action", action3);
		base.transform.Find("ButtonsRow/ApplyButton").GetComponent<ButtonAction>().Set(hash3);
		// Reset restores the original material and refreshes both labels, while the menu stays
		// open.
		System.Action action4 = delegate
		{
			GarageLook.Get().LoadOriginalMaterial();
			base.transform.Find("MainInfo/SectionName").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GL_Section" + GarageLook.Get().GetCurrentSectionName());
			base.transform.Find("MainInfo/SelectedOption").GetComponent<Text>().text = Localization.Instance.Get("GL_Option") + " " + GarageLook.Get().Sections[GarageLook.Get().GetCurrentSectionName()].copyWhichMaterial;
		};
		NewHash hash4 = new NewHash("WindowType", "GarageLookMenu", "Type", "RunAction", "Action", action4);
		base.transform.Find("ButtonsRow/ResetButton").GetComponent<ButtonAction>().Set(hash4);
		if (GameSettings.ConsoleMode)
		{
			base.transform.Find("ButtonsRow/ApplyButton").gameObject.SetActive(value: false);
			base.transform.Find("ButtonsRow/ResetButton").gameObject.SetActive(value: false);
		}
		System.Action action5 = delegate
		{
			RunActionNextSection();
		};
		NewHash hash5 = new NewHash("WindowType", "GarageLookMenu", "Type", "RunAction", "Action", action5);
		base.transform.Find("MainInfo/ButtonsContainer/NextButton").GetComponent<ButtonAction>().Set(hash5);
		System.Action action6 = delegate
		{
			RunActionPrevSection();
		};
		NewHash hash6 = new NewHash("WindowType", "GarageLookMenu", "Type", "RunAction", "Action", action6);
		base.transform.Find("MainInfo/ButtonsContainer/PrevButton").GetComponent<ButtonAction>().Set(hash6);
	}

	/// <summary>
	/// Commits the current choice through GarageLook, then asks UIManager to close this window by
	/// name, which leads to Hide.
	/// </summary>
	public void RunActionApply()
	{
		GarageLook.Get().SetChoosedMaterial();
		UIManager.Get().Hide("GarageLookMenu");
	}

	/// <summary>
	/// Moves the container to the section row. The tween is cancelled first, so quick toggling
	/// never runs two moves at once.
	/// </summary>
	public void RunActionButtonSection()
	{
		GarageLook.Get().SelectSectionActive = true;
		base.transform.Find("MainInfo/SectionName").gameObject.GetComponent<Text>().color = SelectedTextColor;
		base.transform.Find("MainInfo/SelectedOption").gameObject.GetComponent<Text>().color = DeselectedTextColor;
		LeanTween.cancel(base.transform.Find("MainInfo/ButtonsContainer").gameObject);
		LeanTween.move(base.transform.Find("MainInfo/ButtonsContainer").gameObject, base.transform.Find("MainInfo/ButtonSection").position, 0.2f);
	}

	/// <summary>
	/// Mirror of RunActionButtonSection for the option row.
	/// </summary>
	public void RunActionButtonOption()
	{
		GarageLook.Get().SelectSectionActive = false;
		base.transform.Find("MainInfo/SectionName").gameObject.GetComponent<Text>().color = DeselectedTextColor;
		base.transform.Find("MainInfo/SelectedOption").gameObject.GetComponent<Text>().color = SelectedTextColor;
		LeanTween.cancel(base.transform.Find("MainInfo/ButtonsContainer").gameObject);
		LeanTween.move(base.transform.Find("MainInfo/ButtonsContainer").gameObject, base.transform.Find("MainInfo/ButtonOption").position, 0.2f);
	}

	/// <summary>
	/// With the section row active this steps to the next section and relabels it; otherwise it
	/// steps the material. The option label is refreshed in both cases, since a section change also
	/// changes which section's option is shown.
	/// </summary>
	public void RunActionNextSection()
	{
		if (GarageLook.Get().SelectSectionActive)
		{
			GarageLook.Get().NextSection();
			base.transform.Find("MainInfo/SectionName").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GL_Section" + GarageLook.Get().GetCurrentSectionName());
		}
		else
		{
			GarageLook.Get().NextMaterial();
		}
		base.transform.Find("MainInfo/SelectedOption").GetComponent<Text>().text = Localization.Instance.Get("GL_Option") + " " + GarageLook.Get().Sections[GarageLook.Get().GetCurrentSectionName()].copyWhichMaterial;
	}

	/// <summary>
	/// Mirror of RunActionNextSection, stepping backward.
	/// </summary>
	public void RunActionPrevSection()
	{
		if (GarageLook.Get().SelectSectionActive)
		{
			GarageLook.Get().PrevSection();
			base.transform.Find("MainInfo/SectionName").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GL_Section" + GarageLook.Get().GetCurrentSectionName());
		}
		else
		{
			GarageLook.Get().PrevMaterial();
		}
		base.transform.Find("MainInfo/SelectedOption").GetComponent<Text>().text = Localization.Instance.Get("GL_Option") + " " + GarageLook.Get().Sections[GarageLook.Get().GetCurrentSectionName()].copyWhichMaterial;
	}
}

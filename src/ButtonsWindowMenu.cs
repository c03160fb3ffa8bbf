/*
 * Base for small popup menus that show a vertical column of localized buttons, driven by mouse
 * hover or pad and keyboard input. Show removes the old buttons and calls the OnBeforeShow hook,
 * where a subclass rebuilds them through CreateButton and fills items; the window then fades in.
 * Update moves the selection through items, skipping entries whose MenuItemVertical refuses
 * marking, and turns enter into a click and cancel into a hide. Hide fades out, and only when the
 * fade ends does it clear the enabled flag, report the state change and drop both hooks, so
 * subclasses set the hooks again before every Show and Hide.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class ButtonsWindowMenu : MonoBehaviour
{

    /// <summary>
    /// Holds the buttons in the order they sit under the group. SelectItem stores the sibling index
    /// as the position in this list, so the two orders must match.
    /// </summary>
    protected List<GameObject> items = new List<GameObject>();

    protected bool isEnabled;
    protected bool canCancel;

    protected GameObject selectedObject;
    protected int selectedObjectIndex;
    protected ButtonsWindowType currentWindowType;

    protected Transform ButtonsGroup;
    protected GameObject ButtonPrefab;

    protected Action OnHideComplete;
    protected Action OnBeforeShow;
    /// <summary>
    /// Show and the hide completion call this without a null check, so a listener has to be
    /// assigned first.
    /// </summary>
    public Action<UIWindows, bool> OnActiveStateChanged;

    protected string windowName;

    public virtual void Prepare()
    {
        ButtonsGroup = transform.Find("Content/Buttons");
        ButtonPrefab = Resources.Load<GameObject>("UI/ButtonsWindowButton");
        if (ButtonsGroup == null || ButtonPrefab == null)
			return;
    }

    /// <summary>
    /// Instantiates one button under group and writes the localized title into its Text child. It
    /// binds the button to parent (this when omitted) for hover selection and gives hash to
    /// ButtonAction to run on click. Nothing is created when group, prefab or hash is null.
    /// </summary>
    protected virtual void CreateButton(Transform group, GameObject prefab, NewHash hash,string title,ButtonsWindowMenu parent=null)
    {
        if (group == null || prefab == null || hash == null)
            return;
        GameObject item = Instantiate(prefab, group) as GameObject;
        item.transform.Find("Text").GetComponent<Text>().text = Localization.Instance.Get(title);
        if (parent == null)
            parent = this;
        item.GetComponent<ButtonsWindowMenuItem>().SetParent(parent);
        item.GetComponent<ButtonAction>().Set(hash);
        LayoutRebuilder.ForceRebuildLayoutImmediate(group as RectTransform);
    }

    protected virtual void Update()
    {
        // Nothing can be navigated until Show has enabled the menu and a subclass has filled
        // items.
        if (!isEnabled || items == null || items.Count <= 0)
            return;

        bool isDown = Singleton<InputManager>.Instance.UIVerticalButtonUpDown();
        if (isDown)
        {
            // Steps up and wraps from the first item to the last, skipping items that cannot be
            // marked. With four items at index 0, one press goes to 3, or to 2 if item 3 is
            // disabled.
            do
            {
                selectedObjectIndex--;
                if (selectedObjectIndex > items.Count - 1)
                    selectedObjectIndex = 0;
                else
                if (selectedObjectIndex < 0)
                    selectedObjectIndex = items.Count - 1;
            } while (!items[selectedObjectIndex].GetComponent<MenuItemVertical>().CanMark());
        }

        isDown = Singleton<InputManager>.Instance.UIVerticalButtonDownDown();
        if (isDown)
        {
            do
            {
                selectedObjectIndex++;
                if (selectedObjectIndex > items.Count - 1)
                    selectedObjectIndex = 0;
                else
                if (selectedObjectIndex < 0)
                    selectedObjectIndex = items.Count - 1;
            } while (!items[selectedObjectIndex].GetComponent<MenuItemVertical>().CanMark());
        }
        // Runs every frame. SelectItem returns early when nothing changed, so marking and the
        // hover sound only happen on an actual move.
        SelectItem(items[selectedObjectIndex]);

        if(Singleton<InputManager>.Instance.UIEnterButtonDown())
        {
            items[selectedObjectIndex].GetComponent<ButtonAction>().SimulateClick();
        }
        if (canCancel && Singleton<InputManager>.Instance.UICancelButtonDown())
        {
            // An empty name falls back to the generic ButtonsWindow window.
            if (windowName == string.Empty)
                windowName = "ButtonsWindow";
            UIManager.Get().Hide(windowName);
        }
    }

    protected virtual void SetWindowTitle(string title)
    {
        Transform t = transform.Find("Content/TextBG/Text");
        if (t == null)
            return;
        t.GetComponent<Text>().text = Localization.Instance.Get(title);
    }

    public virtual void SelectItem(GameObject go)
	{
		if(go == selectedObject && selectedObjectIndex == go.transform.GetSiblingIndex())
			return;
		
        selectedObjectIndex = go.transform.GetSiblingIndex();
		selectedObject = go;
        selectedObject.GetComponent<MenuItemVertical>().Mark(true);

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == selectedObject)
                continue;
            items[i].GetComponent<MenuItemVertical>().Mark(false);
        }
	}

	public virtual void Show()
	{
        if (isEnabled)
            return;
        isEnabled = true;

        if(GameSettings.ConsoleMode)
        {
            Cursor3D.Get().ShowCursor(false);
            Cursor3D.Get().SetCursorIsEnable(false);
        }

        // Destroy only takes effect at the end of the frame, so the children are also detached.
        // This leaves the group empty for the Prepare run below, which indexes its children.
        foreach (Transform t in transform.Find("Content/Buttons"))
        {
            if (t != null && t.gameObject != null)
                Destroy(t.gameObject);
        }
        transform.Find("Content/Buttons").DetachChildren();
		selectedObjectIndex = 0;
        items = new List<GameObject>();

        if (OnBeforeShow != null)
            OnBeforeShow();

        // windowName must exactly match a UIWindows member, or Parse throws.
        OnActiveStateChanged((UIWindows)Enum.Parse(typeof(UIWindows), windowName), true);
        GameMode.Get().SetCurrentMode(gameMode.UI);

        if(GameScript.Get().CurrentSceneType != SceneType.Menu)
        {
            if (GameSettings.ConsoleMode)
            {
                if (canCancel)
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.ButtonsWindowMenu);
                else
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.ButtonsWindowMenuNoClose);
            }
        }
        
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		// Stops any running fade-out so that it cannot complete later and undo this show.
		LeanTween.cancel(gameObject);
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(),1,0.2f);
		GetComponent<CanvasGroup>().interactable = true;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

    public virtual void Hide()
	{
		LeanTween.cancel(gameObject);
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		// The enabled flag, the state callback and the hook reset all wait for the fade to finish,
		// so IsActive stays true during the fade.
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(),0,0.2f).setOnComplete(() =>
		{
            if (OnHideComplete != null)
                OnHideComplete();

            isEnabled = false;       
            OnActiveStateChanged((UIWindows)Enum.Parse(typeof(UIWindows), windowName), false);

			OnBeforeShow = null;
			OnHideComplete = null;
		});

        if (gameObject.activeSelf)
            gameObject.SetActive(false);

        if (GameScript.Get())
            GameScript.Get().CanOpenPieMenu = true;
	}

    public virtual bool IsActive()
    {
        return isEnabled;
    }
}

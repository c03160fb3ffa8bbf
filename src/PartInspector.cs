/*
 * Popup that shows a part's thumbnail, condition, brand, difficulty, quality, colour and tuning.
 * Prepare fills it and then calls Show, or hides it for a null part or one whose item has
 * SpecialGroup 1. prevPart skips repainting the same part unless force is set, and is cleared only
 * when a fade-out completes. isHiding lets Show interrupt a fade-out that is still running, while
 * IsActive reports true only after a fade-in has completed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PartInspector : MonoBehaviour
{
  private bool isEnabled;
  public Action<UIWindows, bool> OnActiveStateChanged;
  private PartScript prevPart;
  private bool isHiding;

  public void Show()
  {
    // Not shown while already visible and not fading out, while in UI mode, or on Expert
    // difficulty.
    if ((this.gameObject.activeSelf && !this.isHiding) || GameMode.Get().CompareWithCurrentMode(gameMode.UI) || Singleton<DifficultyManager>.Instance.GetDifficultyLevel() == DifficultyLevel.Expert)
      return;
    // Cleared before activation so that a later Show call sees the window as visible.
    this.isHiding = false;
    this.gameObject.SetActive(true);
    LeanTween.cancel(this.gameObject);
    LeanTween.alphaCanvas(this.gameObject.GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete((Action<object>) (x =>
    {
      this.gameObject.GetComponent<CanvasGroup>().interactable = true;
      this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
      // isEnabled turns true only after the fade-in, so IsActive is false while fading in.
      this.isEnabled = true;
      this.OnActiveStateChanged(UIWindows.PartInspector, true);
    }));
  }

  public void Hide()
  {
    LeanTween.cancel(this.gameObject);
    this.isHiding = true;
    this.isEnabled = false;
    this.OnActiveStateChanged(UIWindows.PartInspector, false);
    this.gameObject.GetComponent<CanvasGroup>().interactable = false;
    this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
    // The fade-out takes 0.05 s, against 0.2 s for the fade-in.
    LeanTween.alphaCanvas(this.gameObject.GetComponent<CanvasGroup>(), 0.0f, 0.05f).setOnComplete((Action<object>) (x =>
    {
      this.gameObject.SetActive(false);
      // Clearing prevPart here means the next Prepare for the same part repaints. A Show that
      // interrupts this fade cancels the callback, so prevPart is kept.
      this.prevPart = (PartScript) null;
    }));
  }

  public bool IsActive()
  {
    return this.isEnabled;
  }

  public void Prepare(PartScript part)
  {
    this.Prepare(part, false);
  }

  public void Prepare(PartScript part, bool force)
  {
    if ((UnityEngine.Object) part == (UnityEngine.Object) null || GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup == 1)
    {
      this.Hide();
    }
    else
    {
      // During a fade-out prevPart is still set, so preparing the same part without force returns
      // and lets the hide finish.
      if ((UnityEngine.Object) part == (UnityEngine.Object) this.prevPart && !force)
        return;
      this.prevPart = part;
      Transform transform = this.transform.Find("Inspector");
      string itemLocalizeName = GameInventory.Get().GetItemLocalizeName(part.GetID());
      string idWithTuned = part.GetIDWithTuned();
      Sprite thumb = GameInventory.Get().GetThumb(part.GetIDWithTuned());
      float condition = part.GetCondition();
      Color color = part.GetColor();
      transform.Find("InventoryItem").GetComponent<Image>().sprite = thumb;
      // An unexamined part shows a full grey bar and "?" instead of its real condition.
      if (part.IsExamined())
      {
        transform.Find("Condition").GetComponent<Image>().fillAmount = condition;
        transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(condition);
        transform.Find("ConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(condition);
      }
      else
      {
        transform.Find("Condition").GetComponent<Image>().fillAmount = 1f;
        transform.Find("Condition").GetComponent<Image>().color = Color.gray;
        transform.Find("ConditionPercentage").GetComponent<Text>().text = "?";
      }
      // The brand sprite is loaded from Brands/ by the item's Brand name; if none loads, the Brand
      // image is hidden.
      Sprite sprite = Resources.Load<Sprite>("Brands/" + GameInventory.Get().GetItemProperty(idWithTuned).Brand);
      if ((bool) (UnityEngine.Object) sprite)
      {
        transform.Find("Brand").GetComponent<Image>().sprite = sprite;
        transform.Find("Brand").gameObject.SetActive(true);
      }
      else
        transform.Find("Brand").gameObject.SetActive(false);
      float itemDifficultMod = GameInventory.Get().GetItemDifficultMod(idWithTuned);
      // Only exact modifiers 0.5, 1.0 and 1.5 map to bars of 0.3, 0.6 and 1, coloured like
      // conditions 1, 0.5 and 0.3. Any other value leaves Diff as it was last drawn.
      if ((double) itemDifficultMod == 0.5)
      {
        transform.Find("Diff").GetComponent<Image>().fillAmount = 0.3f;
        transform.Find("Diff").GetComponent<Image>().color = Helper.ConditionToColor(1f);
      }
      else if ((double) itemDifficultMod == 1.0)
      {
        transform.Find("Diff").GetComponent<Image>().fillAmount = 0.6f;
        transform.Find("Diff").GetComponent<Image>().color = Helper.ConditionToColor(0.5f);
      }
      else if ((double) itemDifficultMod == 1.5)
      {
        transform.Find("Diff").GetComponent<Image>().fillAmount = 1f;
        transform.Find("Diff").GetComponent<Image>().color = Helper.ConditionToColor(0.3f);
      }
      gameMode currentMode = GameMode.Get().GetCurrentMode();
      bool flag = true;
      // In the three mount-related modes, the condition and colour elements are hidden.
      if (currentMode == gameMode.PartSelectMount || currentMode == gameMode.PartMount || currentMode == gameMode.PartUnMount)
        flag = false;
      int quality = part.GetQuality();
      // Quality 0 hides the quality corner.
      if (quality != 0)
      {
        transform.Find("QualityCorner").gameObject.SetActive(true);
        transform.Find("QualityCorner").GetComponent<Image>().color = Helper.QualityToColor(quality);
        transform.Find("QualityCorner/QualityText").GetComponent<Text>().text = Helper.QualityToText(quality);
      }
      else
        transform.Find("QualityCorner").gameObject.SetActive(false);
      transform.Find("Condition").gameObject.SetActive(flag);
      transform.Find("ConditionPercentage").gameObject.SetActive(flag);
      transform.Find("Color").gameObject.SetActive(flag);
      transform.Find("ConditionText").gameObject.SetActive(flag);
      // White counts as no colour and hides Color even when flag enabled it just above.
      if (color == Color.white)
        transform.Find("Color").gameObject.SetActive(false);
      else
        transform.Find("Color").GetComponent<Image>().color = color;
      UIManager.Get().UpdateTuningValue(transform.gameObject, GameInventory.Get().GetTuningProperty(idWithTuned).Power, condition, part.GetQuality());
      // Show returns early when already visible, so calling Prepare again only repaints.
      this.Show();
    }
  }
}

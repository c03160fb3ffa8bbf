/*
 * Test panel with brake and suspension bars for each wheel, a command label and wheel highlights,
 * faded in and out with Show and Hide. UpdateValue animates one named bar up to a value, while
 * Highlight recolours a wheel image. Reset zeroes all eight bars with their labels and clears
 * every highlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PathTest : MonoBehaviour
{
  private bool isEnabled;
  public Action<UIWindows, bool> OnActiveStateChanged;

  public void Show()
  {
    LeanTween.cancel(this.gameObject);
    this.gameObject.SetActive(true);
    // isEnabled and interactivity are set only after the fade-in completes.
    LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete((Action) (() =>
    {
      this.isEnabled = true;
      this.OnActiveStateChanged(UIWindows.PathTest, true);
      this.GetComponent<CanvasGroup>().interactable = true;
      this.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }));
  }

  public void Hide()
  {
    LeanTween.cancel(this.gameObject);
    this.isEnabled = false;
    this.OnActiveStateChanged(UIWindows.PathTest, false);
    this.GetComponent<CanvasGroup>().interactable = false;
    this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 0.0f, 0.2f).setOnComplete((Action) (() => this.gameObject.SetActive(false)));
  }

  public bool IsActive()
  {
    return this.isEnabled;
  }

  public void UpdateValue(string name, float val)
  {
    // A name with no matching child, or a child without an Image, is ignored.
    Transform element = this.transform.Find(name);
    if (!(bool) (UnityEngine.Object) element)
      return;
    Image image = element.GetComponent<Image>();
    if (!(bool) (UnityEngine.Object) image)
      return;
    // The percentage label is expected on the element's first child.
    Text child = element.GetChild(0).GetComponent<Text>();
    // The colour is set to the final value at once, while the fill animates.
    image.color = Helper.ConditionToColor(val);
    // Always animates from 0 over 2 s; for val 0.42 the bar ends at 0.42 and the label at "42%".
    LeanTween.value(element.gameObject, 0.0f, val, 2f).setEase(LeanTweenType.easeInOutSine).setOnUpdate((Action<float>) (x =>
    {
      image.fillAmount = x;
      child.text = Mathf.Round(x * 100f).ToString() + "%";
    }));
  }

  public void UpdateCommand(string command)
  {
    this.transform.Find("CommandValue").GetComponent<Text>().text = Localization.Instance.Get(command);
  }

  public void Highlight(WheelType wheelType, bool highlight)
  {
    // Each of the four wheel types maps to the name of a child image.
    string name = string.Empty;
    if (wheelType == WheelType.FrontRight)
      name = "FrontRightWheel";
    else if (wheelType == WheelType.FrontLeft)
      name = "FrontLeftWheel";
    else if (wheelType == WheelType.RearRight)
      name = "RearRightWheel";
    else if (wheelType == WheelType.RearLeft)
      name = "RearLeftWheel";
    Transform transform = this.transform.Find(name);
    if (!(bool) (UnityEngine.Object) transform)
      return;
    // Green marks a highlighted wheel and yellow an unhighlighted one; Reset applies the yellow.
    if (highlight)
      transform.GetComponent<Image>().color = new Color(0.5f, 1f, 0.0f, 1f);
    else
      transform.GetComponent<Image>().color = new Color(1f, 0.85f, 0.0f, 1f);
  }

  public void Reset()
  {
    this.transform.Find("Brake-RearLeftFill").GetComponent<Image>().fillAmount = 0.0f;
    this.transform.Find("Brake-FrontLeftFill").GetComponent<Image>().fillAmount = 0.0f;
    this.transform.Find("Brake-RearRightFill").GetComponent<Image>().fillAmount = 0.0f;
    this.transform.Find("Brake-FrontRightFill").GetComponent<Image>().fillAmount = 0.0f;
    this.transform.Find("Susp-RearLeftFill").GetComponent<Image>().fillAmount = 0.0f;
    this.transform.Find("Susp-FrontLeftFill").GetComponent<Image>().fillAmount = 0.0f;
    this.transform.Find("Susp-RearRightFill").GetComponent<Image>().fillAmount = 0.0f;
    this.transform.Find("Susp-FrontRightFill").GetComponent<Image>().fillAmount = 0.0f;
    // 0 + "%" produces the text "0%".
    this.transform.Find("Brake-RearLeftFill/Value").GetComponent<Text>().text = 0 + "%";
    this.transform.Find("Brake-FrontLeftFill/Value").GetComponent<Text>().text = 0 + "%";
    this.transform.Find("Brake-RearRightFill/Value").GetComponent<Text>().text = 0 + "%";
    this.transform.Find("Brake-FrontRightFill/Value").GetComponent<Text>().text = 0 + "%";
    this.transform.Find("Susp-RearLeftFill/Value").GetComponent<Text>().text = 0 + "%";
    this.transform.Find("Susp-FrontLeftFill/Value").GetComponent<Text>().text = 0 + "%";
    this.transform.Find("Susp-RearRightFill/Value").GetComponent<Text>().text = 0 + "%";
    this.transform.Find("Susp-FrontRightFill/Value").GetComponent<Text>().text = 0 + "%";
    this.Highlight(WheelType.FrontRight, false);
    this.Highlight(WheelType.FrontLeft, false);
    this.Highlight(WheelType.RearRight, false);
    this.Highlight(WheelType.RearLeft, false);
  }
}

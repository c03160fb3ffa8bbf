/*
 * Floor-list entry that reports its index through OnSwitchSection when clicked and through
 * OnElementSelect when selected, and shows its SelectedImage child while marked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParkingMenuSelectFloorButton : UIElement
{
  private bool open;
  private Button button;

  public override void Prepare()
  {
    base.Prepare();
    this.button = this.GetComponent<Button>();
    // Without a Button component, no click listener is wired.
    if (!(this.button != (Object) null))
      return;
    // Clearing listeners first keeps repeated Prepare calls from stacking handlers.
    this.button.GetComponent<Button>().onClick.RemoveAllListeners();
    this.button.GetComponent<Button>().onClick.AddListener((UnityEngine.Events.UnityAction) (() =>
    {
      if (this.OnSwitchSection == null)
        return;
      this.OnSwitchSection(this.index);
    }));
  }

  public override void Select(bool select = true)
  {
    base.Select(select);
    if (this.OnElementSelect != null)
      this.OnElementSelect(this.index);
    this.Mark(select);
  }

  public void Mark(bool isActive)
  {
    // open caches the marked state, so repeated calls with the same value do nothing.
    if (this.open == isActive)
      return;
    if (isActive)
    {
      this.open = true;
      this.transform.Find("SelectedImage").gameObject.SetActive(true);
    }
    else
    {
      this.open = false;
      this.transform.Find("SelectedImage").gameObject.SetActive(false);
    }
  }
}

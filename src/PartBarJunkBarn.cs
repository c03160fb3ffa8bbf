/*
 * List entry that toggles its Selected child when marked and focuses itself in the event system
 * when selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PartBarJunkBarn : UIElement
{
  private Button button;

  public override void Prepare()
  {
    base.Prepare();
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
    this.transform.Find("Selected").gameObject.SetActive(isActive);
    // Reports its sibling index to the TakenItemsSummary six parents up on every call, including
    // deselection.
    this.transform.parent.parent.parent.parent.parent.parent.GetComponent<TakenItemsSummary>().SetSelectedItemIndex(this.transform.GetSiblingIndex());
    if (isActive)
      EventSystem.current.SetSelectedGameObject(this.gameObject);
  }
}

/*
 * Base for items driven by HorizontalItemsMove; the defaults do nothing and report the item as
 * enabled.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using Rewired;
using UnityEngine.UI;

public class MenuItemHorizontal : MonoBehaviour {

	public virtual void Mark(bool isMarked){}

	public virtual void Select(){}

    public virtual bool IsEnabled() {
        return true;
    }
}

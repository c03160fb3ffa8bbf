/*
 * Base for rows driven by VerticalItemsMove, which calls ChangeOption with -1 or 1 and skips rows
 * whose CanMark is false.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using Rewired;
using UnityEngine.UI;

public class MenuItemVertical : MonoBehaviour {

	public virtual void Mark(bool isMarked){}
	public virtual void Select(){}
	public virtual void ChangeOption(int option){}
    public virtual bool CanMark()
    {
        return true;
    }
}

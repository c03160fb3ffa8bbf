/*
 * Adds a grid column, a grid row and a two-int select callback to a UI element.
 */
using UnityEngine;

public class UIGridElement : UIElement
{
	public int Column;
	public int Row;

	public System.Action<int, int> OnElementSelect;
}

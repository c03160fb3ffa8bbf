/*
 * Base class for navigable UI controls. It holds a selection flag, a prepared flag and a float
 * value, and lets subclasses override option stepping and then call the base to notify
 * OnValueChange listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class UIElement : MonoBehaviour
{
	protected bool isSelected;
	public int index;
	public bool canHold;
	protected bool isPrepared;
	public System.Action<int> OnSwitchSection;

	/// <summary>
	/// Stays at -1 until SetValue or a subclass assigns it, so GetValue returns -1 for an untouched
	/// element.
	/// </summary>
	protected float currentValue = -1;

	public System.Action<int> OnElementSelect;
	public System.Action OnElementSubmit;
	public System.Action<float> OnValueChange;
	public System.Action<bool> OnOptionSelect;

	public virtual void Prepare()
	{
		isPrepared = true;
	}

	public virtual void Select(bool select = true)
	{
		isSelected = select;
	}

	public virtual bool IsSelected()
	{
		return isSelected;
	}

	/// <summary>
	/// Does not change the value; it only reports the current value, so subclasses update
	/// currentValue first and then call this.
	/// </summary>
	public virtual void PrevOption()
	{
		if (OnValueChange != null)
		{
			OnValueChange(currentValue);
		}
	}

	public virtual void NextOption()
	{
		if (OnValueChange != null)
		{
			OnValueChange(currentValue);
		}
	}

	public virtual float GetValue()
	{
		return currentValue;
	}

	public virtual void SetValue(float value)
	{
		currentValue = value;
		if (OnValueChange != null)
		{
			OnValueChange(value);
		}
	}

	/// <summary>
	/// Inactive or hidden elements cannot be selected.
	/// </summary>
	public virtual bool CanSelect()
	{
		return gameObject.activeInHierarchy;
	}
}

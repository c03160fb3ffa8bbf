/*
 * Animates the stats bar panels and drives the group inventory toggle and the group preview for
 * the UI manager. Both RefreshStatsUI versions find a panel under StatsContainer by name and read
 * its previous value, current value and delta from GlobalData. They count the "Current" label from
 * the old value to the new one, fade the "Add" delta label in, and fade it out once the count
 * completes. ShowGroup flips the shared showGroup flag, sets the switch handle's alpha and shows
 * or hides grouped rows in three inventory lists. ShowGroupPreview fills the preview panel with
 * one row per distinct item and condition.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
	/// <summary>
	/// Every tween here has zero duration, so the new values land without visible animation.
	/// windowType must name a child of StatsContainer; any value other than the four cases leaves
	/// from, to and delta at 0.
	/// </summary>
	public void RefreshStatsUI(string windowType, bool instant)
	{
		Transform container = transform.Find("StatsContainer/" + windowType);
		
		// Cancelling earlier tweens on the panel and its Add label keeps a previous refresh's
		// callbacks from overwriting this refresh's text or alpha.
		LeanTween.cancel(container.gameObject);
		LeanTween.cancel(container.Find("Current/Add").gameObject);
		
		// A previous fade-out completion may have deactivated the Add label, so it is reactivated
		// before a new delta is shown.
		if (!container.Find("Current/Add").gameObject.activeSelf)
			container.Find("Current/Add").gameObject.SetActive(true);
		
		int valFrom = 0;
		int valTo = 0;
		int valAddAmount = 0;

		switch(windowType)
		{
		case "Money":
			valFrom = GlobalData.prevPlayerMoney;
			valTo = GlobalData.GetPlayerMoney();
			valAddAmount = GlobalData.addMoneyAmount;
			break;
		case "Experience":
			valFrom = GlobalData.prevPlayerExp;
			valTo = GlobalData.GetPlayerExp();
			valAddAmount = GlobalData.addExpAmount;

			// At level 55 or above the panel shows MAX and hides the cap and delta, then returns
			// before any tween starts.
			if(GlobalData.PlayerLevel >= 55)
			{
				container.Find("Current").GetComponent<Text>().text = "MAX";
				container.Find("ToNextLevel").gameObject.SetActive(false);
				container.Find("Current/Add").gameObject.SetActive(false);
				
				return;
			}
			else
				container.Find("ToNextLevel").GetComponent<Text>().text = "/" + string.Format("{0:n0}", GlobalData.GetCapToNextLvl());
			break;
		case "Level":
			valFrom = GlobalData.PrevPlayerLevel;
			valTo = GlobalData.PlayerLevel;
			valAddAmount = GlobalData.DiffToNewLevel;
			break;
		case "Orders":
			valFrom = GlobalData.PrevJobsAmount;
			valTo = GlobalData.Jobs;
			valAddAmount = GlobalData.AddJobsAmount;
			break;
		}
		
		LeanTween.value(container.gameObject, valFrom, valTo, 0f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((val) => 
		{
			container.Find("Current").GetComponent<Text>().text = string.Format("{0:n0}", Convert.ToInt32(val));
		}).setOnComplete((object x) =>
		{		
			// PrevPlayerLevel is committed only when the count completes, so the next refresh
			// counts from the level just shown.
			if(windowType == "Level")
				GlobalData.PrevPlayerLevel = GlobalData.PlayerLevel;

			if(GameManager.IsGameReady)
			{
				// The fade-out sets the same alpha on the Add label's Text color and its Outline
				// effect color, so the text and the outline vanish together.
				LeanTween.value(container.Find("Current/Add").gameObject, container.Find("Current/Add").gameObject.GetComponent<Text>().color.a, 0, 0).setOnUpdate( (float val) => 
		         {
		            Color c = container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor;
		            c.a = val;
		            container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor = c;
		            
		            Color c1 = container.Find("Current/Add").gameObject.GetComponent<Text>().color;
		            c1.a = val;
		            container.Find("Current/Add").gameObject.GetComponent<Text>().color = c1;
		        })
		         .setOnComplete((object b) => 
		         {
		         	// The Unity null checks skip the deactivation if the panel or its Add label
		         	// has been destroyed before this callback runs.
		         	if(container && container.Find("Current/Add"))
		         		container.Find("Current/Add").gameObject.SetActive(false);
		         });
			}
		});
		

		  	// The fade-in starts right away, alongside the count. Only positive amounts get a sign
		  	// prefix: 250 reads "+250", -40 reads "-40" and 0 reads "0".
		  	if(GameManager.IsGameReady)
		  	{
			  	container.Find("Current/Add").gameObject.GetComponent<Text>().text = (valAddAmount > 0 ? "+" : string.Empty) + string.Format("{0:n0}", valAddAmount);
		
			     LeanTween.value(container.Find("Current/Add").gameObject, container.Find("Current/Add").gameObject.GetComponent<Text>().color.a, 1, 0).setOnUpdate( (float val) => 
			         {
			            Color c = container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor;
			            c.a = val;
			             container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor = c;

			            Color c1 = container.Find("Current/Add").gameObject.GetComponent<Text>().color;
			            c1.a = val;
			             container.Find("Current/Add").gameObject.GetComponent<Text>().color = c1;
			        });
		  	}
	}

	/// <summary>
	/// Starts the animated refresh as a coroutine, so callers can use it as a plain void method.
	/// </summary>
	public void RefreshStatsUICoroutine(string windowType)
	{
		StartCoroutine(RefreshStatsUI(windowType));
	}
	
	public IEnumerator RefreshStatsUI(string windowType)
	{
		Transform container = transform.Find("StatsContainer/" + windowType);

		// After the frame ends, disabling and re-enabling the parent HorizontalLayoutGroup marks
		// the row's layout for rebuilding with the current label sizes.
		yield return new WaitForEndOfFrame();

		container.parent.gameObject.GetComponent<HorizontalLayoutGroup>().enabled = false;
		container.parent.gameObject.GetComponent<HorizontalLayoutGroup>().enabled = true;
		
		LeanTween.cancel(container.gameObject);
		LeanTween.cancel(container.Find("Current/Add").gameObject);
		
		if (!container.Find("Current/Add").gameObject.activeSelf)
			container.Find("Current/Add").gameObject.SetActive(true);
		
		int valFrom = 0;
		int valTo = 0;
		int valAddAmount = 0;

		switch(windowType)
		{
		case "Money":
			valFrom = GlobalData.prevPlayerMoney;
			valTo = GlobalData.GetPlayerMoney();
			valAddAmount = GlobalData.addMoneyAmount;
			break;
		case "Experience":
			valFrom = GlobalData.prevPlayerExp;
			valTo = GlobalData.GetPlayerExp();
			valAddAmount = GlobalData.addExpAmount;

			if(GlobalData.PlayerLevel >= 55)
			{
				container.Find("Current").GetComponent<Text>().text = "MAX";
				container.Find("ToNextLevel").gameObject.SetActive(false);
				container.Find("Current/Add").gameObject.SetActive(false);
				
				// Same MAX handling as the instant version; yield break ends the coroutine before
				// any tween.
				yield break;
			}
			else
				container.Find("ToNextLevel").GetComponent<Text>().text = "/" + string.Format("{0:n0}", GlobalData.GetCapToNextLvl());
			break;
		case "Level":
			valFrom = GlobalData.PrevPlayerLevel;
			valTo = GlobalData.PlayerLevel;
			valAddAmount = GlobalData.DiffToNewLevel;
			break;
		case "Orders":
			valFrom = GlobalData.PrevJobsAmount;
			valTo = GlobalData.Jobs;
			valAddAmount = GlobalData.AddJobsAmount;
			break;
		}
		
		// The count takes one second with easeOutCubic. Going from 1000 to 1500, most of the rise
		// happens early and the last values arrive slowly.
		LeanTween.value(container.gameObject, valFrom, valTo, 1f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((val) => 
		{
			container.Find("Current").GetComponent<Text>().text = string.Format("{0:n0}", Convert.ToInt32(val));
		}).setOnComplete((object x) =>
		{		
			if(windowType == "Level")
				GlobalData.PrevPlayerLevel = GlobalData.PlayerLevel;

			// Any exception raised while setting up the fade-out is swallowed, for example a
			// NullReferenceException when the Add label can no longer be found.
			try
			{
				if(GameManager.IsGameReady)
				{
					LeanTween.value(container.Find("Current/Add").gameObject, container.Find("Current/Add").gameObject.GetComponent<Text>().color.a, 0, 0.3f).setOnUpdate( (float val) => 
			         {
			            Color c = container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor;
			            c.a = val;
			            container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor = c;
			            
			            Color c1 = container.Find("Current/Add").gameObject.GetComponent<Text>().color;
			            c1.a = val;
			            container.Find("Current/Add").gameObject.GetComponent<Text>().color = c1;
			        })
			         .setOnComplete((object b) => 
			         {
			         	if(container && container.Find("Current/Add"))
			         		container.Find("Current/Add").gameObject.SetActive(false);
			         });
				}
			}catch(Exception){}
		});
		

		  	if(GameManager.IsGameReady)
		  	{
			  	container.Find("Current/Add").gameObject.GetComponent<Text>().text = (valAddAmount > 0 ? "+" : string.Empty) + string.Format("{0:n0}", valAddAmount);
		
			     // The delta fades in over 0.3 seconds while the one-second count runs, and fades
			     // out over 0.3 seconds after the count completes.
			     LeanTween.value(container.Find("Current/Add").gameObject, container.Find("Current/Add").gameObject.GetComponent<Text>().color.a, 1, 0.3f).setOnUpdate( (float val) => 
			         {
			            Color c = container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor;
			            c.a = val;
			             container.Find("Current/Add").gameObject.GetComponent<Outline>().effectColor = c;

			            c = container.Find("Current/Add").gameObject.GetComponent<Text>().color;
			            c.a = val;
			             container.Find("Current/Add").gameObject.GetComponent<Text>().color = c;
			        });
		  	}
	}

	public bool GetShowGroup()
	{
		return showGroup;
	}

	/// <summary>
	/// Each call flips showGroup; the argument is not read.
	/// </summary>
	public void ShowGroup(bool b)
	{
		showGroup = !showGroup;

		if(showGroup)
		{
			// The handle is fully opaque while groups are shown and drops to 0.3 alpha while they
			// are hidden.
			Color handleColor = transform.parent.Find("CanvasInventory/Inventory/Switch/Handle/Handle").GetComponent<Image>().color;
			handleColor.a = 1f;
			transform.parent.Find("CanvasInventory/Inventory/Switch/Handle/Handle").GetComponent<Image>().color = handleColor;
		}
		else
		{
			Color handleColor = transform.parent.Find("CanvasInventory/Inventory/Switch/Handle/Handle").GetComponent<Image>().color;
			handleColor.a = 0.3f;
			transform.parent.Find("CanvasInventory/Inventory/Switch/Handle/Handle").GetComponent<Image>().color = handleColor;
		}


		// Only the first counter children of each list are visited. With a group inventory size of
		// 3, the loop stops at the fourth child. Among the visited rows, those whose ButtonAction
		// is not single are shown or hidden.
		int counter = GroupInventory.Get().GetGroupInventorySize();
		foreach(string rootContainer in new string[]{"CanvasInventory/Inventory/Content/ScrollRect/Content", "CanvasWarehouse/Warehouse/Inventory/ScrollRect/Content", "CanvasWarehouse/Warehouse/Warehouse/ScrollRect/Content"})
		{
					int i = 0;
					foreach(Transform child in transform.parent.Find(rootContainer))
					{
					    // A null child ends the whole method, so any remaining lists are left
					    // untouched.
					    if(child == null)
					    	return;
	
						if(i == counter)
							break;
					    else
					    {
					    	// Every visited child must carry a ButtonAction, otherwise this line
					    	// throws.
					    	if(!child.GetComponent<ButtonAction>().IsSingle)
					    		child.gameObject.SetActive(showGroup);
					    }
					
						i++;
				}
	}
}

	public void ShowGroupPreview(NewGroupItem group)
	{
		StartCoroutine(cleanElement("GroupPreview"));
		// worldPositionStays is false, so the preview keeps its prefab layout relative to the
		// GroupPreview parent.
		GameObject.Instantiate(Resources.Load("UI/GroupPreview", typeof(GameObject)),  transform.Find("GroupPreview").gameObject.transform, false);
		
		// This path works only while the instance keeps Unity's default "(Clone)" suffix.
		string elementsContainer = "GroupPreview/GroupPreview(Clone)/Scroll View/Viewport/Content";
		GameObject prefab = Resources.Load("UI/NewInventoryItem", typeof(GameObject)) as GameObject;

		foreach(NewInventoryItem business in group.ItemList)
		{
			// temporaryButton begins as the prefab and is replaced by the new instance only when a
			// row is created.
			GameObject temporaryButton = prefab;
			
			// The duplicate key uses the rounded percentage: a condition of 0.734 becomes 73.4,
			// rounds to 73 and reads "73%".
			string ConditionInformation = Math.Round((business.Condition * 100)).ToString() + "%";
			string ItemName = GameInventory.Get().GetItemLocalizeName(GameInventory.Get().WhatIsMyID(business.ID));
			
			// find stays true unless a row already has the same name and either the same condition
			// text (examined items) or "?" (unexamined items). Matching items therefore collapse
			// into one row.
			bool find = true;
			foreach (Transform child in transform.Find(elementsContainer))
			{
				if(business.IsExamined && child.transform.Find("ConditionPercentage").GetComponent<Text>().text == ConditionInformation && child.transform.Find("Text").GetComponent<Text>().text == ItemName)
				{
						find = false;
						break;
				}
				else if(!business.IsExamined && child.transform.Find("Text").GetComponent<Text>().text == ItemName && child.transform.Find("ConditionPercentage").GetComponent<Text>().text == "?")
				{
						find = false;
						break;
				}
			}
			
			if(find)
			{
				temporaryButton = UnityEngine.Object.Instantiate(temporaryButton, transform.Find(elementsContainer), false);
				temporaryButton.transform.Find("InventoryItem").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(business.ID);
				temporaryButton.transform.Find("Text").GetComponent<Text>().text = GameInventory.Get().GetItemLocalizeName(GameInventory.Get().WhatIsMyID(business.ID));
	
				
				if(business.IsExamined)
				{
					// The condition value feeds the bar's fillAmount directly, and Helper supplies
					// the label text and the bar color.
					temporaryButton.transform.Find("Condition").GetComponent<Image>().fillAmount = business.Condition;
					temporaryButton.transform.Find("ConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(business.Condition);

					temporaryButton.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(business.Condition);
				}
				else
				{
					// Unexamined items get a full gray bar and the "?" text that the duplicate
					// check above looks for.
					temporaryButton.transform.Find("Condition").GetComponent<Image>().fillAmount = 1f;
					temporaryButton.transform.Find("ConditionPercentage").GetComponent<Text>().text = "?";

					temporaryButton.transform.Find("Condition").GetComponent<Image>().color = Color.gray;
				}
				
				temporaryButton.GetComponent<ButtonAction>().interactable = true;
				
				// Each row is tagged with WindowType GroupPreview for its ButtonAction.
				temporaryButton.GetComponent<ButtonAction>().Set(new NewHash("WindowType", "GroupPreview"));

				Branding(temporaryButton, business.ID);
			}
		}
		
		// The panel is activated only after all rows are built.
		transform.Find("GroupPreview").gameObject.SetActive(true);
	}
}

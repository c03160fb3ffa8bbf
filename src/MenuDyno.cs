/*
 * Drives a dyno window. ConnectCarLoader fills in stock engine figures, previews and the start
 * button's action for one car. Show and Hide fade the Dyno CanvasGroup and report through
 * OnActiveStateChanged. DrawChart moves the chart mask toward DynoManager's progress value.
 * StartShowData draws the connected car's power and torque curves. SetNewData shows its maxima and
 * their percentage difference from stock. StartShowData and SetNewData do nothing until
 * ConnectCarLoader has stored a loader.
 */
using CP.ProChart;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuDyno : MonoBehaviour
{
	private bool isEnabled;

	private CarLoader connectedCarLoader;

	private bool lerpDone;

	private Image chartFillAmount;

	public Action<UIWindows, bool> OnActiveStateChanged;

	public void DrawChart()
	{
		if (DynoManager.Get().startDynoChart)
		{
			// This runs only while DynoManager.startDynoChart is set, moving the mask's fillAmount
			// toward howMuchChar through Helper.FloatGoTo with 1 as the third argument.
			base.transform.Find("Dyno/ChartMask").GetComponent<Image>().fillAmount = Helper.FloatGoTo(base.transform.Find("Dyno/ChartMask").GetComponent<Image>().fillAmount, DynoManager.Get().howMuchChar, 1f);
		}
	}

	public void Show()
	{
		base.transform.Find("Dyno/ValueDiffVal").GetComponent<Text>().text = "<color=#9DFF00>0%</color>";
		base.gameObject.SetActive(value: true);
		// Cancelling first stops a pending fade-out from a previous Hide, whose completion would
		// otherwise deactivate the object right after this Show.
		LeanTween.cancel(base.transform.Find("Dyno").gameObject);
		// Interactivity, isEnabled and the state event follow only once the 0.2 second fade-in
		// finishes, so IsActive reports false during it.
		LeanTween.alphaCanvas(base.transform.Find("Dyno").GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete((Action)delegate
		{
			base.transform.Find("Dyno").GetComponent<CanvasGroup>().interactable = true;
			base.transform.Find("Dyno").GetComponent<CanvasGroup>().blocksRaycasts = true;
			isEnabled = true;
			OnActiveStateChanged(UIWindows.MenuDyno, true);
		});
		GameMode.Get().SetCurrentMode(gameMode.UI);
		if (GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuDynoRunExit);
		}
	}

	public void Hide()
	{
		LeanTween.cancel(base.transform.Find("Dyno").gameObject);
		// Unlike Show, Hide clears isEnabled, notifies and blocks input at once. The object is
		// deactivated only after the fade-out completes.
		isEnabled = false;
		OnActiveStateChanged(UIWindows.MenuDyno, false);
		base.transform.Find("Dyno").GetComponent<CanvasGroup>().interactable = false;
		base.transform.Find("Dyno").GetComponent<CanvasGroup>().blocksRaycasts = false;
		LeanTween.alphaCanvas(base.transform.Find("Dyno").GetComponent<CanvasGroup>(), 0f, 0.2f).setOnComplete((Action)delegate
		{
			base.gameObject.SetActive(value: false);
		});
		if (GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
		}
	}

	public bool IsActive()
	{
		return isEnabled;
	}

	public void ConnectCarLoader(CarLoader carLoader)
	{
		// Resetting the mask to 0 hides any chart drawn for a previous car.
		base.transform.Find("Dyno/ChartMask").GetComponent<Image>().fillAmount = 0f;
		connectedCarLoader = carLoader;
		base.transform.Find("Dyno/EngineName").GetComponent<Text>().text = Localization.Instance.Get("!" + carLoader.GetEngine().name);
		base.transform.Find("Dyno/EngineMask/EnginePreview").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(carLoader.GetEngine().name);
		// This helper is built from the stock getters, so these labels show stock figures. The
		// Dyno labels stay "-" until SetNewData fills them.
		CarEngineHelper carEngineHelper = new CarEngineHelper(carLoader.GetStockIdleRpm(), carLoader.GetStockIdleRpmTorque(), carLoader.GetStockIdleRpmCurveBias(), carLoader.GetStockPeakRpm(), carLoader.GetStockPeakRpmTorque(), carLoader.GetStockPeakRpmCurveBias(), carLoader.GetStockMaxRpm(), carLoader.GetStockInertia(), carLoader.GetStockFrictionTorque(), carLoader.GetStockRotationalFriction(), carLoader.GetStockViscousFriction(), carLoader.GetStockRpmLimiterMax());
		base.transform.Find("Dyno/ValueMaxPower").GetComponent<Text>().text = carEngineHelper.GetMaxPowerAsString();
		base.transform.Find("Dyno/ValueMaxTorque").GetComponent<Text>().text = carEngineHelper.GetMaxTorqueAsString();
		base.transform.Find("Dyno/ValueMaxPowerDyno").GetComponent<Text>().text = "-";
		base.transform.Find("Dyno/ValueMaxTorqueDyno").GetComponent<Text>().text = "-";
		base.transform.Find("Dyno/ValueDiffVal").GetComponent<Text>().text = string.Empty;
		base.transform.Find("Dyno/CarPreview").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(carLoader.carToLoad + "-" + carLoader.carToLoad);
		UIManager.Get().SetRibbon(base.transform.Find("Dyno/CarPreview"), carLoader.carToLoad);
		string carNameWithSuffix = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carLoader.carToLoad, carLoader.ConfigVersion);
		string text = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carLoader.carToLoad, carLoader.ConfigVersion);
		text = text.Replace(carNameWithSuffix, string.Empty);
		base.transform.Find("Dyno/BookmarkSprite/CarName").GetComponent<Text>().text = carNameWithSuffix + "<color=orange>" + text + "</color>";
		// The check runs at click time, so the dyno coroutine starts on this component only if
		// DynoManager.canRunDyno holds then.
		System.Action finalEvent = delegate
		{
			if (DynoManager.Get().canRunDyno)
			{
				Debug.Log("Player press button to start dyno");
				StartCoroutine(DynoManager.Get().StartDyno());
			}
		};
		NewHash buttonParam = new NewHash("WindowType", "RunDyno", "Type", "RunAction", "Action", finalEvent);
		base.transform.Find("Dyno/StartButton").GetComponent<ButtonAction>().Set(buttonParam);
		if (GameSettings.ConsoleMode)
		{
			base.transform.Find("Dyno/StartButton").gameObject.SetActive(value: false);
		}
	}

	public void StartShowData()
	{
		if ((bool)connectedCarLoader)
		{
			// Unlike the stock-values constructor, this one is built from the loader itself. The
			// two curves are drawn in red and blue.
			CarEngineHelper carEngineHelper = new CarEngineHelper(connectedCarLoader);
			carEngineHelper.DrawPowerTorqueChart(base.transform.Find("Dyno/ChartMask/EngineChart").GetComponent<LineChart>(), Color.red, Color.blue);
		}
	}

	public void SetNewData()
	{
		if (!connectedCarLoader)
		{
			return;
		}
		// Current figures come from the loader, and stock figures come from the stock getters on
		// the next helper.
		CarEngineHelper carEngineHelper = new CarEngineHelper(connectedCarLoader);
		base.transform.Find("Dyno/ValueMaxPowerDyno").GetComponent<Text>().text = carEngineHelper.GetMaxPowerAsString();
		base.transform.Find("Dyno/ValueMaxTorqueDyno").GetComponent<Text>().text = carEngineHelper.GetMaxTorqueAsString();
		CarEngineHelper carEngineHelper2 = new CarEngineHelper(connectedCarLoader.GetStockIdleRpm(), connectedCarLoader.GetStockIdleRpmTorque(), connectedCarLoader.GetStockIdleRpmCurveBias(), connectedCarLoader.GetStockPeakRpm(), connectedCarLoader.GetStockPeakRpmTorque(), connectedCarLoader.GetStockPeakRpmCurveBias(), connectedCarLoader.GetStockMaxRpm(), connectedCarLoader.GetStockInertia(), connectedCarLoader.GetStockFrictionTorque(), connectedCarLoader.GetStockRotationalFriction(), connectedCarLoader.GetStockViscousFriction(), connectedCarLoader.GetStockRpmLimiterMax());
		carEngineHelper2.GetMaxTorqueAsString();
		// num is current max power as a percentage of stock, and the difference is num minus 100.
		// For example, 330 against 300 gives 110 and +10, while 270 gives 90 and -10. A stock
		// maximum of zero yields an infinite or NaN result.
		float num = carEngineHelper.GetMaxPower() * 100f / carEngineHelper2.GetMaxPower();
		float powerDiff = 0f - (100f - num);
		float torquePercent = carEngineHelper.GetMaxTorque() * 100f / carEngineHelper2.GetMaxTorque();
		float torqueDiff = 0f - (100f - torquePercent);
		// Power is shown on the first line and torque on the second, each with two decimals, green
		// when zero or above and red when negative.
		base.transform.Find("Dyno/ValueDiffVal").GetComponent<Text>().text = ((powerDiff >= 0f) ? "<color=#9DFF00>" : "<color=#ff0000>") + string.Empty + powerDiff.ToString("F2") + "%\n</color>" + ((torqueDiff >= 0f) ? "<color=#9DFF00>" : "<color=#ff0000>") + string.Empty + torqueDiff.ToString("F2") + "%</color>";
	}

	public void DynoButton()
	{
		// The start button's state follows DynoManager.canRunDyno each time this is called.
		UIManager.Get().SetActiveButton(base.transform.Find("Dyno/StartButton").GetComponent<Button>(), DynoManager.Get().canRunDyno);
	}
}

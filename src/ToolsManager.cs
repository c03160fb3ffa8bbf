/*
 * Runs handheld diagnostic tools and the engine crane, oil drain and oil refill actions on the car
 * under the mouse. In the tool flow, ShowTool records currentUsedTool, resets the tool's needle,
 * switch or probe and tweens the model into view. When that tween completes, UseTool either sets
 * ToolIsActive for the oil bayonet or starts a random reading animation. That animation counts
 * rotateAmounts down and then starts HideTool, which tweens the model away, restores
 * toolStartRotation and, for the gauges, opens the examine report. Oil refill instead stores the
 * starting oil level in oilRefill_amount, which HideTool later uses to charge the player. The
 * single instance is reached through the static Get accessor.
 */
using System.Collections;
using UnityEngine;

public class ToolsManager : MonoBehaviour
{
	[SerializeField]
	public bool ToolIsActive;
	[SerializeField]
	private GameObject OBD_scanner_h;
	[SerializeField]
	private GameObject Compression_tester_h;
	[SerializeField]
	private GameObject Multimeter_h;
	[SerializeField]
	private GameObject Tire_tread_depth_tester_h;
	[SerializeField]
	private GameObject Compound_meter_h;
	[SerializeField]
	private GameObject Oil_bayonet_h;
	[SerializeField]
	private GameObject Oil_refill_h;
	[SerializeField]
	private GameObject Oil_drain_h;
	[SerializeField]
	private GameObject CarToolsRenderCamera;
	/// <summary>
	/// Part being worked on: ShowOilRefill and HideTool read its PartScript and position the refill
	/// can from it.
	/// </summary>
	public GameObject itemWorkOn;

	private static ToolsManager m_instance = null;

	/// <summary>
	/// Local rotation captured just before a tool is shown, so HideTool can put the model back
	/// exactly.
	/// </summary>
	private Vector3 toolStartRotation;
	/// <summary>
	/// Steps left in the reading animation: set to 6 on show, decremented per tween; at zero the
	/// tool is hidden.
	/// </summary>
	private int rotateAmounts;
	/// <summary>
	/// Min and max degrees added per step by RotateInRandomPosition, chosen per tool in UseTool.
	/// </summary>
	private Vector2 rotateRange;
	private ExamineType currentUsedTool;

	/// <summary>
	/// Oil level when the refill began; HideTool subtracts it from the final level to get the
	/// amount bought.
	/// </summary>
	private float oilRefill_amount;

	public void ShowAndUse(ExamineType tool)
	{
		ShowTool(tool);
	}


	/// <summary>
	/// Resetting the indicator to 0 before each use makes the cumulative random steps start from
	/// the same place every time.
	/// </summary>
	public void ShowTool(ExamineType tool)
	{
		GameObject tool_h = null;
        currentUsedTool = tool;
        int rotateType = 0;
		switch (tool)
		{
            case ExamineType.OBD:
				tool_h = OBD_scanner_h;
				rotateType = 1;
				SoundManager.Get().PlaySFX("ToolObd");
				break;
			case ExamineType.Cylinder:
				tool_h = Compression_tester_h;
				tool_h.transform.Find("Compression_tester_1_arrow").localEulerAngles = tool_h.transform.Find("Compression_tester_1_arrow").localEulerAngles.SetY(0);
				rotateType = 1;
				SoundManager.Get().PlaySFX("ToolCompression");
				break;
			case ExamineType.Electronic:
				tool_h = Multimeter_h;
				StartCoroutine(RandomMultimetrValue(tool_h));
				tool_h.transform.Find("Multimeter_1_switch").localEulerAngles = tool_h.transform.Find("Multimeter_1_switch").localEulerAngles.SetY(0);
				rotateType = 1;
				SoundManager.Get().PlaySFX("ToolMultimeter");
				break;
			case ExamineType.ETool1:
				tool_h = Tire_tread_depth_tester_h;
				StartCoroutine(RandomTireDepthValue(tool_h));
				tool_h.transform.Find("Tire_tread_depth_tester_1_measure").localPosition = tool_h.transform.Find("Tire_tread_depth_tester_1_measure").localPosition.SetX(0.024f);
				rotateType = 1;
				SoundManager.Get().PlaySFX("ToolTire");
				break;
			case ExamineType.ETool2:
				tool_h = Compound_meter_h;
				tool_h.transform.Find("Compound_meter_1_arrow").localEulerAngles = tool_h.transform.Find("Compound_meter_1_arrow").localEulerAngles.SetY(0);
				rotateType = 1;
				break;
			case ExamineType.OilBayonet:
				tool_h = Oil_bayonet_h;
				// Oil level is scaled to a percentage, e.g. a level of 0.45 gives 45, used as the
				// blend-shape weight of the dipstick liquid.
				var procentCurrentOil = (GameScript.Get().GetIOMouseOverCarLoader2().GetOilLevel()) * 100;
				if (procentCurrentOil <= 10)
				{
					tool_h.transform.Find("Oil_bayonet_check_1/Oil_bayonet_check_1_liquid").gameObject.SetActive(false);
				}
				else
				{
					tool_h.transform.Find("Oil_bayonet_check_1/Oil_bayonet_check_1_liquid").gameObject.SetActive(true);
					tool_h.transform.Find("Oil_bayonet_check_1/Oil_bayonet_check_1_liquid").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, procentCurrentOil);
					// Oil condition blends the liquid from black toward white; Color.Lerp clamps,
					// so 0 or below is black and 1 or above is white.
					Color color = Color.Lerp(Color.black, Color.white, GameScript.Get().GetIOMouseOverCarLoader2().GetOilCondition());
					tool_h.transform.Find("Oil_bayonet_check_1/Oil_bayonet_check_1_liquid").GetComponent<Renderer>().material.SetColor("_Color", color);
				}
				rotateType = 2;
				break;
			case ExamineType.OilRefill:
				tool_h = Oil_refill_h;
				// Oil refill has its own coroutine and returns early, so none of the shared sound,
				// camera or tween steps below run for it.
				StartCoroutine(ShowOilRefill());
				return;
			default:
				break;
		}
		SoundManager.Get().PlaySFX("Material");
		CarToolsRenderCamera.SetActive(true);

		// toolStartRotation is taken before any tween, so it holds the resting pose that HideTool
		// restores.
		Vector3 rotation = tool_h.transform.localEulerAngles;
		toolStartRotation = rotation;
		if (rotateType == 1)
		{
			rotation.x = 90;

			tool_h.SetActive(true);
			// Swings the tool 45 degrees about the camera's negative right axis while the local
			// tween below turns it to x = 90; both last 1.2 s, and UseTool runs only when the
			// local tween finishes.
			LeanTween.rotateAround(tool_h, -Camera.main.transform.right, 45, 1.2f).setPoint(tool_h.transform.InverseTransformPoint(Camera.main.transform.position)).setEase(LeanTweenType.easeSpring);
			rotateAmounts = 6;
			LeanTween.rotateLocal(tool_h, rotation, 1.2f).setOnComplete(() =>
			{
				Debug.Log("Run use tool...");
				tool_h.GetComponent<RotateObjectByMouse>().Prepare();
				UseTool(tool);
			}).setEase(LeanTweenType.easeSpring);
		}
		else if (rotateType == 2)
		{
			tool_h.SetActive(true);
			LeanTween.rotateLocal(tool_h, Vector3.zero, 1.2f).setOnComplete(() =>
			{
				Debug.Log("Run use tool...");
				tool_h.GetComponentInChildren<RotateOilBayonet>(true).Prepare();
				UseTool(tool);
			}).setEase(LeanTweenType.easeSpring);
		}
	}

	/// <summary>
	/// Refuses the unmount, with an info window, when a part still blocks it, the engine holds no
	/// mounted items, or any oil remains. Otherwise it disables input, fades out, opens the hood if
	/// needed, unmounts the group, fades back in and returns to Garage mode.
	/// </summary>
	public IEnumerator UseEngineCrane(CarLoader carLoader)
	{
		Debug.Log("Run Use Engine Crane");
		if (carLoader == null)
			yield break;

		GameObject engine = carLoader.GetEngine();

		InteractiveObject iO = engine.GetComponent<InteractiveObject>();
		if (iO == null)
			yield break;

		string part = iO.CanUnmountGroup();
		if (!string.IsNullOrEmpty(part))
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			// The blocking part's name is looked up as a localization key with "!" in front of it.
			UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_EngineUnmountCrainWarning"), Localization.Instance.Get("!" + part)));
			yield break;
		}

		Debug.Log("W silniku jest :" + iO.GetMountedItemsAmount());
		if (iO.GetMountedItemsAmount() < 1)
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			UIManager.Get().ShowInfoWindow(Localization.Instance.Get("GUI_EngineEmptyCrainWarning"));
			yield break;
		}

		if (carLoader.GetOilLevel() > 0)
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			UIManager.Get().ShowInfoWindow(Localization.Instance.Get("GUI_EngineOilCrain"));
			yield break;
		}

		InputManager.Instance.ChangeInput(false, false, false);
		ScreenFader.Get().NormalFadeIn();
		while (ScreenFader.Get().IsRunning())
			yield return new WaitForEndOfFrame();

		if (!carLoader.GetCarPart("hood").switched)
			StartCoroutine(carLoader.SwitchCarPart(carLoader.GetCarPart("hood"), true));

		GameManager.Get().ActionUnMountGroup(iO);

		// Lets two frames pass after the unmount before the screen fade-out starts.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		ScreenFader.Get().NormalFadeOut();
		while (ScreenFader.Get().IsRunning())
			yield return new WaitForEndOfFrame();

		GameMode.Get().SetCurrentMode(gameMode.Garage);
		GameScript.Get().SetMachineOnMouseOverType(IOSpecialType.None);
		InputManager.Instance.ChangeInput(true, true, false);
	}
	/// <summary>
	/// Shows a choice menu of engines to mount. It offers the car's swap options when engine
	/// swapping is supported, and otherwise only the current engine's name.
	/// </summary>
	public void UseEngineCraneMount(CarLoader carLoader)
	{
		Debug.Log("Run Use Engine Crane Mount");
		if (carLoader == null)
			return;

		GameObject engine = carLoader.GetEngine();

		InteractiveObject iO = engine.GetComponent<InteractiveObject>();
		if (iO == null)
			return;

		string part = iO.CanMountGroup();
		if (!string.IsNullOrEmpty(part))
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_EngineMountCrainWarning"), Localization.Instance.Get(part)));
			return;
		}

		GameMode.Get().SetCurrentMode(gameMode.UI);
		string[] options;
		if (carLoader.SupportsEngineSwap())
			options = carLoader.GetEngineSwapOptions();
		else
			options = new string[] { carLoader.GetEngine().name };

		UIManager.Get().Show("NewChooseItemsMenuEngineCrane", options, "group");
	}

	/// <summary>
	/// Does nothing when the oil level is 0 or the drain plug is already hidden. Otherwise it hides
	/// the plug and plays the drain particles at its position, with oilbin and car interaction
	/// turned off while the oil drains. The drain lasts level × 5 seconds, e.g. 0.6 gives 3 s,
	/// after which level and condition are both set to 0 and everything is restored.
	/// </summary>
	public IEnumerator UseOilDrain(CarLoader carLoader)
	{
		if (carLoader.GetOilLevel() == 0)
			yield break;

		GameObject engine = carLoader.GetEngine();
		if (engine == null)
			yield break;

		Transform korek = engine.transform.Find("korek_spustowy_1(0)");

		if (!korek.gameObject.activeSelf)
			yield break;
		 
		korek.gameObject.SetActive(false);

		Oil_drain_h.transform.position = korek.transform.position;
		Oil_drain_h.SetActive(true);

		ParticleSystem ps = Oil_drain_h.GetComponentInChildren<ParticleSystem>();
		ParticleSystem.EmissionModule em = ps.emission;

		em.enabled = true;

		Transform oilbin = ToolsMoveManager.Get().GetTool(IOSpecialType.Oilbin);
		oilbin.GetComponent<InteractiveObject>().on = false;

		carLoader.EnableIO(false);

		// Particles take the same black-to-white colour by oil condition as the dipstick liquid.
		Color color = Color.Lerp(Color.black, Color.white, carLoader.GetOilCondition());

		ParticleSystem.MainModule mm = ps.main;
		mm.startColor = color;

		yield return new WaitForSeconds(carLoader.GetOilLevel() * 5);

		oilbin.GetComponent<InteractiveObject>().on = true;

		carLoader.SetOilLevelAndCondition(0, 0);
		carLoader.EnableIO(true);
		em.enabled = false;

		korek.gameObject.SetActive(true);
	}
	public IEnumerator ShowOilRefill()
	{
		CarLoader carLoader = GameScript.Get().GetIOMouseOverCarLoader2();
		if (carLoader == null)
			yield break;

		// Blocks the refill until the part being worked on reports it is unmounted.
		while (!itemWorkOn.GetComponent<PartScript>().IsUnmounted())
			yield return new WaitForEndOfFrame();

		oilRefill_amount = carLoader.GetOilLevel();

		Transform OilRefillPivot = itemWorkOn.transform.parent.Find("#OilRefillPivot");
		// Without a "#OilRefillPivot" sibling, the can goes 0.05 above the part, with the part's
		// local yaw as its world yaw.
		if(OilRefillPivot == null)
        {
			Oil_refill_h.transform.position = itemWorkOn.transform.position;
			Oil_refill_h.transform.position = Oil_refill_h.transform.position.SetY(Oil_refill_h.transform.position.y + 0.05f);
			Oil_refill_h.transform.eulerAngles = Vector3.zero;
			Oil_refill_h.transform.eulerAngles = Oil_refill_h.transform.eulerAngles.SetY(itemWorkOn.transform.localEulerAngles.y);
		}
        else
        {
			Oil_refill_h.transform.position = OilRefillPivot.position;
			Oil_refill_h.transform.rotation = OilRefillPivot.rotation;
		}

		Oil_refill_h.GetComponent<PuszkaWlewOleju>().carLoader = carLoader;

		CameraManager.Get().EnterToOilRefill(Oil_refill_h.transform.Find("CameraPosition"));
		InputManager.Instance.ChangeInput(true, true, true);
		Cursor3D.Get().SetCursorIsEnable(true);
		ToolIsActive = true;
		Oil_refill_h.SetActive(true);
		// Exit is allowed only 1.5 s after the refill view opens.
		yield return new WaitForSeconds(1.5f);
		GameScript.Get().CanExit = true;
	}

	/// <summary>
	/// For OBD the hide is started directly, and HideTool waits for the ToolObd sound to finish.
	/// The gauges get a per-tool range and a random animation instead.
	/// </summary>
	public void UseTool(ExamineType tool)
	{
		Debug.Log("Use tool... wait 2s...");
		GameObject tool_h = null;
		switch (tool)
		{
			case ExamineType.OBD:
				tool_h = OBD_scanner_h;
				StartCoroutine(HideTool(tool, 7));
				break;
			case ExamineType.Cylinder:
				tool_h = Compression_tester_h;
				rotateRange = new Vector2(-30, 30);
				RotateInRandomPosition(tool_h.transform.Find("Compression_tester_1_arrow"), tool);
				break;
			case ExamineType.Electronic:
				tool_h = Multimeter_h;
				rotateRange = new Vector2(-90, 90);
				RotateInRandomPosition(tool_h.transform.Find("Multimeter_1_switch"), tool);
				break;
			case ExamineType.ETool1:
				tool_h = Tire_tread_depth_tester_h;
				rotateRange = new Vector2(-45, 45);
				MoveYInRandomPosition(tool_h.transform.Find("Tire_tread_depth_tester_1_measure"), tool);
				break;
			case ExamineType.ETool2:
				tool_h = Compound_meter_h;
				rotateRange = new Vector2(5, 35);
				RotateInRandomPosition(tool_h.transform.Find("Compound_meter_1_arrow"), tool);
				break;
			case ExamineType.OilBayonet:
				tool_h = Oil_bayonet_h;
				ToolIsActive = true;
				break;
			default:
				break;
		}
	}

	public void RotateInRandomPosition(Transform t, ExamineType tool)
	{
		Vector3 rotate = t.localEulerAngles;
		// Each step adds to the current angle, so the six steps drift cumulatively. With (-30,
		// 30), for example, the needle can end up anywhere within ±180 degrees of its reset angle.
		rotate.y += Random.Range(rotateRange.x, rotateRange.y);
		// Each step lasts a random 0.1 to 1 s after a 0.1 s delay, and the completion callback
		// chains the next step until rotateAmounts reaches 0.
		LeanTween.rotateLocal(t.gameObject, rotate, Random.Range(0.1f, 1f)).setOnComplete(() =>
		{
			rotateAmounts--;
			if (rotateAmounts > 0)
				RotateInRandomPosition(t, tool);
			else
				StartCoroutine(HideTool(tool, 1));
		}).setDelay(0.1f);
	}
	public void MoveYInRandomPosition(Transform t, ExamineType tool)
	{
		Vector3 pos = t.localPosition;
		// Each of the six 1-second moves pulls the probe 0.001 to 0.005 along local x. Starting
		// from 0.024, it ends between about 0.018 and -0.006.
		pos.x += Random.Range(-0.001f, -0.005f);
		LeanTween.moveLocal(t.gameObject, pos, 1).setOnComplete(() =>
		{
			rotateAmounts--;
			if (rotateAmounts > 0)
				MoveYInRandomPosition(t, tool);
			else
				StartCoroutine(HideTool(tool, 1));
		});
	}

	/// <summary>
	/// Entry point for ending a tool without a wait: it hides currentUsedTool at once.
	/// </summary>
	public void HideTool()
	{
        ToolIsActive = false;
        StartCoroutine(HideTool(currentUsedTool, 0));
	}
	/// <summary>
	/// The gauge cases wait until their tool's sound stops, while ETool2, the bayonet and oil
	/// refill wait the given seconds. Gauges swing out about the camera's right axis and open
	/// ExamineReport. The bayonet tweens back to its start pose and restores the previous game mode
	/// and cursor.
	/// </summary>
	public IEnumerator HideTool(ExamineType tool, float wait)
	{
        ToolIsActive = false;
        int rotateType = 0;
        Debug.Log("Hide tool wait: " + wait);
        GameObject tool_h = null;
        switch (tool)
		{
            case ExamineType.OBD:
                while (SoundManager.Get().IsPlaying("ToolObd"))
                    yield return new WaitForEndOfFrame();
                tool_h = OBD_scanner_h;
                rotateType = 1;
                break;
            case ExamineType.Cylinder:
                while (SoundManager.Get().IsPlaying("ToolCompression"))
                    yield return new WaitForEndOfFrame();
                tool_h = Compression_tester_h;
                rotateType = 1;
                break;
            case ExamineType.Electronic:
                while (SoundManager.Get().IsPlaying("ToolMultimeter"))
                    yield return new WaitForEndOfFrame();
                tool_h = Multimeter_h;
                rotateType = 1;
                break;
            case ExamineType.ETool1:
                while (SoundManager.Get().IsPlaying("ToolTire"))
                    yield return new WaitForEndOfFrame();
                tool_h = Tire_tread_depth_tester_h;
				rotateType = 1;
				break;
			case ExamineType.ETool2:
                yield return new WaitForSeconds(wait);
                tool_h = Compound_meter_h;
				rotateType = 1;
				break;
			case ExamineType.OilBayonet:
                yield return new WaitForSeconds(wait);
                tool_h = Oil_bayonet_h;
				StartCoroutine(itemWorkOn.GetComponent<PartScript>().ActionAutomatic());
				rotateType = 2;
				break;
			case ExamineType.OilRefill:
                yield return new WaitForSeconds(wait);
                CarLoader carLoader = GameScript.Get().GetIOMouseOverCarLoader2();
				// For example, a recorded 0.3 and a current 0.8 give 0.5, so 10 is taken from the
				// player's money.
				float payForOil = carLoader.GetOilLevel() - oilRefill_amount;

				StartCoroutine(itemWorkOn.GetComponent<PartScript>().ActionAutomatic());

				// The refilled amount is the oil level gained since ShowOilRefill recorded
				// oilRefill_amount, so oil already in the engine is never charged for. The value
				// is negated, multiplied by 20 and then cast to int.
				GlobalData.AddPlayerMoney((int)(-payForOil * 20));
				Oil_refill_h.SetActive(false);

				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
				Cursor3D.Get().ShowCursor(true);
				Cursor3D.Get().SetCursorIsEnable(true);
				yield break;
			default:
				break;
		}

		SoundManager.Get().PlaySFX("Material");

		if (rotateType == 1)
		{
			LeanTween.rotateAround(tool_h, Camera.main.transform.right, 45, 1.2f).setPoint(tool_h.transform.InverseTransformPoint(Camera.main.transform.position)).setOnComplete(() =>
			{
				tool_h.SetActive(false);

                GameScript.Get().SetCurrentExamineType(tool);
                UIManager.Get().Show("ExamineReport");

                // Rotation is restored after deactivation so the next ShowTool captures the same
                // resting pose.
                tool_h.transform.localEulerAngles = toolStartRotation;
                CarToolsRenderCamera.SetActive(false);
            }).setEase(LeanTweenType.easeOutCubic);
		}
		else if (rotateType == 2)
		{
			tool_h.SetActive(true);
			LeanTween.rotateLocal(tool_h, toolStartRotation, 1.2f).setOnComplete(() =>
			{
				tool_h.SetActive(false);
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
				Cursor3D.Get().ShowCursor(true);
				Cursor3D.Get().SetCursorIsEnable(true);
				tool_h.transform.localEulerAngles = toolStartRotation;
				CarToolsRenderCamera.SetActive(false);
			}).setEase(LeanTweenType.easeOutCubic);
		}
	}

	/// <summary>
	/// After 1 s, shows a random 0 to 14 reading with two decimals every 0.5 s. The loop count
	/// depends on frame time: at 0.02 s per frame each pass subtracts 0.2, so 1.5 lasts 8 passes.
	/// </summary>
	IEnumerator RandomMultimetrValue(GameObject h)
	{
		yield return new WaitForSeconds(1);
		float delay = 1.5f;
		while (delay > 0)
		{
			h.transform.Find("Canvas/Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = Random.Range(0f, 14f).ToString("F2"); ;
			delay -= Time.deltaTime * 10;
			yield return new WaitForSeconds(.5f);
		}
	}
	/// <summary>
	/// Starts at "0.000", then after 1 s shows random 0.2 to 0.8 depths with three decimals. At
	/// 0.02 s per frame, 2.5 lasts 13 passes of 0.5 s.
	/// </summary>
	IEnumerator RandomTireDepthValue(GameObject h)
	{
		h.transform.Find("Canvas/Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = "0.000";
		yield return new WaitForSeconds(1);
		float delay = 2.5f;
		while (delay > 0)
		{
			h.transform.Find("Canvas/Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = Random.Range(0.2f, 0.8f).ToString("F3"); ;
			delay -= Time.deltaTime * 10;
			yield return new WaitForSeconds(.5f);
		}
	}

    /// <summary>
    /// Lazily finds and caches the scene's ToolsManager on first call; it returns null if none
    /// exists.
    /// </summary>
    public static ToolsManager Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<ToolsManager>();
		}
		return m_instance;
	}

	public void OnDestroy()
	{
		// Clears the cache only when this object is the cached instance, so another live manager
		// stays reachable.
		if (m_instance == this)
		{
			m_instance = null;
		}
	}
}

/*
 * Runs a photo mode on top of the game camera. Entering it hides the change behind a screen fade.
 * It then switches input and the camera to first-person and turns on depth of field. It also swaps
 * the normal GUI for a photo overlay and pauses part culling before fading back. Leaving reverses
 * these steps behind another fade. While the mode is active, TakePhoto hides the overlay, blocks
 * input briefly, captures a shot through SteamScript and restores everything, with canTakePhoto
 * gating when shots may start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class PhotoMode : MonoBehaviour
{
	private void Awake()
	{
		// Each Awake overwrites the static instance, so Get returns the most recently awakened
		// component.
		PhotoMode.m_instance = this;
		// Requires the parent to have this child path, because accessing gameObject on a failed
		// Find throws.
		this.GUI_Desc = base.transform.parent.Find("CanvasMouse/TextDescriptionNew").gameObject;
	}

	public IEnumerator EnablePhotoMode()
	{
		// A repeated call while already active does nothing.
		if (!this.photoMode)
		{
			ScreenFader.Get().NormalFadeIn();
			GameSettings.CanShowPopups = false;
			// The camera and GUI changes wait until the fader stops running.
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
			this.photoMode = true;
			Singleton<InputManager>.Instance.ChangeInput(true, true, false);
			if (CameraManager.Get() != null)
			{
				CameraManager.Get().ChangeCamera(CameraState.FPS);
			}
			// This is the model on the main camera's post-processing profile, so enabling it here
			// is undone on exit.
			this.dofProfile = this.GetDoF();
			this.dofProfile.enabled = true;
			this.ShowGUI(false);
			this.ShowOverlay(true);
			Cursor3D.Get().ShowCursor(false);
			this.fpsCamera.EnablePhotoMode(true);
			SoundManager.Get().PlaySFXOneShot("MakePhotoTurnOn", default(Vector3), 1f);
			// Mount LOD is forced to level 0 while taking photos, and exit sets it back to 1.
			Singleton<PartScriptCullerManager>.Instance.SetMountsLODLevel(0);
			Singleton<PartScriptCullerManager>.Instance.Pause();
			yield return new WaitForSeconds(0.2f);
			ScreenFader.Get().NormalFadeOut();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
			UIManager.Get().SetIODescription(string.Empty, UIHelper.PhotoMode);
			// Set only after the fade-back finishes, so CanTakePhoto stays false during the whole
			// transition.
			this.canTakePhoto = true;
		}
		yield break;
	}

	public IEnumerator DisablePhotoMode()
	{
		if (this.photoMode)
		{
			// Cleared before the exit fade so no shot can begin while leaving.
			this.canTakePhoto = false;
			GameSettings.CanShowPopups = true;
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
			Cursor3D.Get().SetCursorOnPosition();
			Cursor3D.Get().BlockCursor(false);
			if (this.dofProfile != null)
			{
				this.dofProfile.enabled = false;
			}
			this.photoMode = false;
			this.ShowGUI(true);
			this.ShowOverlay(false);
			Cursor3D.Get().ShowCursor(true);
			this.fpsCamera.EnablePhotoMode(false);
			Singleton<PartScriptCullerManager>.Instance.SetMountsLODLevel(1);
			Singleton<PartScriptCullerManager>.Instance.Resume();
			SoundManager.Get().PlaySFXOneShot("Material", default(Vector3), 1f);
			UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
			// ShowOverlay(false) hid the description, so it is reactivated for normal play.
			if (this.GUI_Desc != null)
			{
				this.GUI_Desc.SetActive(true);
			}
		}
	}

	public void Focus()
	{
		SoundManager.Get().PlaySFXOneShot("MakePhotoFocus", default(Vector3), 1f);
	}

	public void UpdateCameraGUI(float height, float roll, float FOV, float DOF)
	{
		// Rounds to one decimal: a height of 1.234 gives Round(12.34) = 12, times 0.1, shown as
		// 1.2.
		float num = Mathf.Round(height * 10f) * 0.1f;
		// FOV is rounded to a whole number but still printed with one decimal, for example 60.0,
		// and roll is shown negated.
		float roundedFov = Mathf.Round(FOV);
		this.stats.text = string.Concat(new string[]
		{
			"H: ",
			num.ToString("F1"),
			"\nF: ",
			roundedFov.ToString("F1"),
			"\nR: ",
			(-roll).ToString("F1"),
			"°\nD: ",
			DOF.ToString("F1")
		});
	}

	public DepthOfFieldModel GetDoF()
	{
		PostProcessingBehaviour component = Camera.main.GetComponent<PostProcessingBehaviour>();
		return component.profile.depthOfField;
	}

	public void TakePhoto()
	{
		// Does not check canTakePhoto itself, so callers are expected to consult CanTakePhoto
		// first.
		base.StartCoroutine(this.Photo());
	}

	public bool CanTakePhoto()
	{
		return this.canTakePhoto;
	}

	public bool IsActive()
	{
		return this.photoMode;
	}

	private IEnumerator Photo()
	{
		this.canTakePhoto = false;
		this.ShowOverlay(false);
		// The overlay is hidden and input is blocked a tenth of a second before the capture call.
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		yield return new WaitForSeconds(0.1f);
		SteamScript.MakePhoto();
		SoundManager.Get().PlaySFXOneShot("MakePhoto", default(Vector3), 1f);
		// Input and the overlay come back only after a one-second pause, and then shooting is
		// re-allowed.
		yield return new WaitForSeconds(1f);
		Singleton<InputManager>.Instance.ChangeInput(true, true, false);
		this.ShowOverlay(true);
		this.canTakePhoto = true;
		yield break;
	}

	private void ShowOverlay(bool show)
	{
		if (show)
		{
			this.GUI_PhotoOverlay.SetActive(true);
			if (this.GUI_Desc != null)
			{
				this.GUI_Desc.SetActive(true);
			}
		}
		else
		{
			this.GUI_PhotoOverlay.SetActive(false);
			if (this.GUI_Desc != null)
			{
				this.GUI_Desc.SetActive(false);
			}
		}
	}

	private void ShowGUI(bool show)
	{
		if (show)
		{
			for (int i = 0; i < this.GUI_Elements.Length; i++)
			{
				// Every element is re-shown except TutorialWarning, which returns only while some
				// tutorial remains incomplete.
				if (!(this.GUI_Elements[i].name == "TutorialWarning") || !Singleton<TutorialManager>.Instance.AllTutorialsComplete())
				{
					this.GUI_Elements[i].SetActive(true);
				}
			}
		}
		else
		{
			for (int j = 0; j < this.GUI_Elements.Length; j++)
			{
				this.GUI_Elements[j].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns null before any Awake and after the registered instance is destroyed.
	/// </summary>
	public static PhotoMode Get()
	{
		return PhotoMode.m_instance;
	}

	private void OnDestroy()
	{
		if (PhotoMode.m_instance == this)
		{
			PhotoMode.m_instance = null;
		}
	}

	[SerializeField]
	private FPSCamera fpsCamera;

	[SerializeField]
	private GameObject[] GUI_Elements;

	[SerializeField]
	private GameObject GUI_PhotoOverlay;

	private GameObject GUI_Desc;

	[SerializeField]
	private Text stats;

	private bool canTakePhoto;

	private bool photoMode;

	private DepthOfFieldModel dofProfile;

	private static PhotoMode m_instance = null;
}

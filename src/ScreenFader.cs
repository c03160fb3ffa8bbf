using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen overlay: alpha 1 is black ("faded in"), 0 is clear. Fades run in Update on the
/// player loop's time; callers poll IsRunning to wait for one to end.
/// </summary>
public class ScreenFader : MonoBehaviour
{
	private const float CONST_NORMAL_FADE_TIME = 0.5f;

	private static ScreenFader m_instance;

	[SerializeField]
	private Image fader;

	[SerializeField]
	private Text label;

	private float alpha;

	private float fadeTime;

	private float fadeFrom;

	private float fadeTo;

	private float elapsed;

	private bool running;

	private bool clearLabel;

	public static ScreenFader Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<ScreenFader>();
		}
		return m_instance;
	}

	private void Awake()
	{
		if (fader)
		{
			alpha = fader.color.a;
		}
	}

	/// <summary>
	/// Goes from alpha from to alpha to in time seconds, e.g. (2, 1, 0, ...) reveals the scene over
	/// two seconds. showLabel keeps the label up during the fade; clearLabel empties it at the end.
	/// </summary>
	public void FadeTo(float time, float from, float to, bool showLabel, bool clearLabel)
	{
		fadeTime = time;
		fadeFrom = from;
		fadeTo = to;
		elapsed = 0f;
		running = true;
		this.clearLabel = clearLabel;
		if (label)
		{
			label.enabled = showLabel;
		}
		SetAlpha(from);
	}

	private void Update()
	{
		if (!running)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = fadeTime > 0f ? Mathf.Clamp01(elapsed / fadeTime) : 1f;
		SetAlpha(Mathf.Lerp(fadeFrom, fadeTo, t));
		if (t >= 1f)
		{
			running = false;
			if (clearLabel && label)
			{
				label.text = string.Empty;
			}
		}
	}

	public bool IsRunning()
	{
		return running;
	}

	/// <summary>
	/// True while the screen is fully black.
	/// </summary>
	public bool IsFadedIn()
	{
		return alpha >= 1f;
	}

	/// <summary>
	/// To black from the current alpha.
	/// </summary>
	public void NormalFadeIn()
	{
		FadeTo(CONST_NORMAL_FADE_TIME, alpha, 1f, false, false);
	}

	/// <summary>
	/// From the current alpha back to a clear screen; the label is emptied at the end.
	/// </summary>
	public void NormalFadeOut()
	{
		FadeTo(CONST_NORMAL_FADE_TIME, alpha, 0f, false, true);
	}

	/// <summary>
	/// Black at once; a running fade stops.
	/// </summary>
	public void SetBlack()
	{
		running = false;
		SetAlpha(1f);
	}

	/// <summary>
	/// Text shown over the black screen, e.g. loading progress or an error.
	/// </summary>
	public void SetFaderLabel(string text)
	{
		if (label)
		{
			label.text = text;
			label.enabled = true;
		}
	}

	private void SetAlpha(float value)
	{
		alpha = value;
		if (fader)
		{
			Color color = fader.color;
			color.a = value;
			fader.color = color;
		}
	}
}

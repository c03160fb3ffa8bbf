using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's own pointer on the UI canvas, moved by the look axes. Disabled it neither moves nor
/// points at the UI; blocked it stays where it is; shown and hidden only changes its image.
/// </summary>
public class Cursor3D : MonoBehaviour
{
	private static Cursor3D m_instance;

	[SerializeField]
	private RectTransform cursor;

	[SerializeField]
	private Image cursorImage;

	[SerializeField]
	private Sprite gameCursor;

	[SerializeField]
	private Sprite uiCursor;

	[SerializeField]
	private float speed = 20f;

	private Vector2 cursorPos;

	private float sensitivity = 1f;

	private bool isEnable = true;

	private bool isBlocked;

	private bool hold;

	public static Cursor3D Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<Cursor3D>();
		}
		return m_instance;
	}

	private void Awake()
	{
		LoadData();
		SetCursorOnPosition();
	}

	/// <summary>
	/// A held cursor skips one frame of movement, so input gathered while a menu opened or closed
	/// does not move it.
	/// </summary>
	private void Update()
	{
		if (hold)
		{
			hold = false;
			return;
		}
		if (!isEnable || isBlocked)
		{
			return;
		}
		Vector2 move = new Vector2(Singleton<InputManager>.Instance.GameplayMouseX(), Singleton<InputManager>.Instance.GameplayMouseY());
		SetPosition(cursorPos + move * speed * sensitivity);
	}

	/// <summary>
	/// Takes the mouse sensitivity from the settings.
	/// </summary>
	public void LoadData()
	{
		sensitivity = GameSettings.input_mouseSens;
	}

	/// <summary>
	/// Puts the cursor in the middle of the screen.
	/// </summary>
	public void SetCursorOnPosition()
	{
		SetPosition(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
	}

	public Vector2 GetCursorPos()
	{
		return cursorPos;
	}

	public void ShowCursor(bool show)
	{
		if (cursorImage)
		{
			cursorImage.enabled = show;
		}
	}

	public void SetCursorIsEnable(bool isEnable)
	{
		this.isEnable = isEnable;
	}

	public bool GetCursorIsEnable()
	{
		return isEnable;
	}

	public void BlockCursor(bool block = true)
	{
		isBlocked = block;
	}

	public void SetHold(bool hold)
	{
		this.hold = hold;
	}

	/// <summary>
	/// Menus use the UI pointer image, the garage the game one.
	/// </summary>
	public void SetUICursor(bool isUICursor)
	{
		if (cursorImage)
		{
			cursorImage.sprite = isUICursor ? uiCursor : gameCursor;
		}
	}

	private void SetPosition(Vector2 position)
	{
		cursorPos = new Vector2(Mathf.Clamp(position.x, 0f, Screen.width), Mathf.Clamp(position.y, 0f, Screen.height));
		if (cursor)
		{
			cursor.position = cursorPos;
		}
	}
}

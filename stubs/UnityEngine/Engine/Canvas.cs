// Stand-in for the Unity engine (UnityEngine): canvases, immediate-mode GUI, gizmos and fonts; values are held, nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;

		public bool interactable = true;

		public bool blocksRaycasts = true;
	}

	public sealed class CanvasRenderer : Component
	{
		/// <summary>
		/// The alpha is dropped, not held, so unlike Unity's CanvasRenderer there is no later
		/// GetAlpha to read it back.
		/// </summary>
		public void SetAlpha(float alpha)
		{
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public sealed class Font : Object
	{
		public void RequestCharactersInTexture(string characters)
		{
		}
	}

	public sealed class GUIStyleState
	{
		public Color textColor;
	}

	public sealed class GUIStyle
	{
		public TextAnchor alignment;

		public int fontSize;

		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}

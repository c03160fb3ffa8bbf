// Stand-in for the Unity engine (UnityEngine.UI): layout components and the raycaster; they hold their settings, nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : UIBehaviour
	{
		public float spacing;
	}

	public class VerticalLayoutGroup : UIBehaviour
	{
	}

	public class ContentSizeFitter : UIBehaviour
	{
	}

	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio = 1f;
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}

	public class GraphicRaycaster : UIBehaviour
	{
	}
}

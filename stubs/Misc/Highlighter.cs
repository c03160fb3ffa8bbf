// Stand-in for the HighlightingSystem plug-in: the outline highlighter component; nothing is drawn.
using UnityEngine;

namespace HighlightingSystem
{
	public class Highlighter : MonoBehaviour
	{
		public void ReinitMaterials() {}
	}
}

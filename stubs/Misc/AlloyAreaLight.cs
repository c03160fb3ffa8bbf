// Stand-in for the Alloy shader framework: the area light component holds its specular highlight switch; nothing is lit.
using UnityEngine;

public class AlloyAreaLight : MonoBehaviour
{
	public bool HasSpecularHighlight;
}

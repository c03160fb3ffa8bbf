// Stand-in for the Amplify Occlusion plug-in: the ambient occlusion effect component holds its radius; nothing is rendered.
using UnityEngine;

public class AmplifyOcclusionEffect : MonoBehaviour
{
	public float Radius;
}

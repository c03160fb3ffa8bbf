// Stand-in for the Unity engine (UnityEngine.Rendering): rendering settings that renderers hold.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		TwoSided,
		ShadowsOnly
	}
}

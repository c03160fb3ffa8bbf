// Stand-in for the Post Processing Stack plug-in (UnityEngine.PostProcessing): a profile of effect switches; nothing is rendered.
namespace UnityEngine.PostProcessing
{
	[System.Serializable]
	public class PostProcessingModel
	{
		public bool enabled;
	}

	[System.Serializable]
	public class DepthOfFieldModel : PostProcessingModel
	{
	}

	/// <summary>
	/// Holds only five of the package's effect models, each a bare enabled switch without its
	/// settings.
	/// </summary>
	public class PostProcessingProfile : ScriptableObject
	{
		public PostProcessingModel antialiasing = new PostProcessingModel();
		public PostProcessingModel bloom = new PostProcessingModel();
		public PostProcessingModel screenSpaceReflection = new PostProcessingModel();
		public PostProcessingModel motionBlur = new PostProcessingModel();
		public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
	}

	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public static class GraphicsUtils
	{
		public static void Destroy(Object obj) { Object.Destroy(obj); }
	}
}

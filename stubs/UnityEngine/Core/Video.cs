// Stand-in for the Unity engine (UnityEngine.Video): VideoPlayer plays nothing; a missing file raises errorReceived, an existing one ends after a frame.
using System.Collections;
using System.IO;

namespace UnityEngine.Video
{
	public class VideoPlayer : MonoBehaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public delegate void ErrorEventHandler(VideoPlayer source, string message);
		public event EventHandler loopPointReached;
		public event ErrorEventHandler errorReceived;
		public string url;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (!File.Exists(url)) { errorReceived?.Invoke(this, "Cannot read file " + url); return; }
			isPlaying = true;
			StartCoroutine(End());
		}
		IEnumerator End()
		{
			yield return null;
			if (!isPlaying) yield break;
			isPlaying = false;
			loopPointReached?.Invoke(this);
		}
		public void Stop() { isPlaying = false; }
	}
}

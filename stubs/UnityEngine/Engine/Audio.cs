// Stand-in for the Unity engine (UnityEngine): audio, animation, particles and file loading through WWW; values are held, nothing is played.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public float volume = 1f;

		public float pitch = 1f;

		public float spatialBlend;

		public float time;

		public int timeSamples;

		private bool m_Playing;

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			m_Playing = clip != null;
		}

		public void Pause()
		{
			m_Playing = false;
		}

		public void Stop()
		{
			m_Playing = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name)
		{
		}

		// Nothing is animated, so every state has already played through.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = 1f };
		}
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			internal ParticleSystem m_ParticleSystem;

			public Color startColor
			{
				get { return m_ParticleSystem.m_StartColor; }
				set { m_ParticleSystem.m_StartColor = value; }
			}
		}

		public struct EmissionModule
		{
			internal ParticleSystem m_ParticleSystem;

			public bool enabled
			{
				get { return m_ParticleSystem.m_Emission; }
				set { m_ParticleSystem.m_Emission = value; }
			}
		}

		private Color m_StartColor = Color.white;

		private bool m_Emission = true;

		public MainModule main
		{
			get { return new MainModule { m_ParticleSystem = this }; }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule { m_ParticleSystem = this }; }
		}

		public void Play()
		{
		}
	}

	// Reads local files (file:// addresses); the read ends at once.
	public class WWW
	{
		private readonly string m_Path;

		public WWW(string url)
		{
			m_Path = url.StartsWith("file://") ? url.Substring(7) : url;
		}

		public bool isDone
		{
			get { return true; }
		}


		// The clip is not decoded; its length is read from the Ogg Vorbis headers (rate in the first page,
		// sample count in the last).
		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			byte[] data = File.Exists(m_Path) ? File.ReadAllBytes(m_Path) : new byte[0];
			int last = data.Length - 4;
			while (last >= 0 && !(data[last] == 'O' && data[last + 1] == 'g' && data[last + 2] == 'g' && data[last + 3] == 'S'))
			{
				last--;
			}
			int header = 27 + (data.Length > 26 ? data[26] : 0);
			if (last < 0 || data.Length < header + 16 || data[header] != 1)
			{
				return null;
			}
			long samples = BitConverter.ToInt64(data, last + 6);
			int rate = BitConverter.ToInt32(data, header + 12);
			return new AudioClip { name = Path.GetFileNameWithoutExtension(m_Path), length = rate > 0 ? (float)samples / rate : 0f };
		}
	}
}

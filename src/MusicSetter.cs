/*
 * Scales this object's AudioSource volume by the music setting, keeping the volume read in Awake
 * as the unscaled base.
 */
using UnityEngine;

public class MusicSetter : MonoBehaviour
{
	private void Awake()
	{
		AudioSource component = base.GetComponent<AudioSource>();
		this.startAudioVolume = component.volume;
		this.SetMusicVolume();
	}

	public void SetMusicVolume()
	{
		AudioSource component = base.GetComponent<AudioSource>();
		component.volume = this.startAudioVolume * GameSettings.audio_volumeMusic;
	}

	private float startAudioVolume;
}

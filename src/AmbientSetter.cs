using UnityEngine;

public class AmbientSetter : MonoBehaviour
{	
	// Use this for initialization
	void Awake()
	{
		AudioSource a = this.GetComponent<AudioSource>();
		// The setting is read once here; enabling ambient sound later does not restore the removed
		// AudioSource.
		if(!GameSettings.audio_ambient && a)Destroy(a);
	}
}

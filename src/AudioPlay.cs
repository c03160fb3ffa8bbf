/*
 * Plays one-shot sounds from child objects named Audio1, Audio2 or Audio3. Each method finds its
 * child by name and plays that child's AudioSource clip with PlayOneShot, so repeated calls layer
 * rather than restart.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour
{
	public void PlayAudio1()
	{
		((Component)((Component)this).transform.Find("Audio1")).GetComponent<AudioSource>().PlayOneShot(((Component)((Component)this).transform.Find("Audio1")).GetComponent<AudioSource>().clip);
	}

	public void PlayAudio2()
	{
		((Component)((Component)this).transform.Find("Audio2")).GetComponent<AudioSource>().PlayOneShot(((Component)((Component)this).transform.Find("Audio2")).GetComponent<AudioSource>().clip);
	}

	public void PlayAudio3()
	{
		((Component)((Component)this).transform.Find("Audio3")).GetComponent<AudioSource>().PlayOneShot(((Component)((Component)this).transform.Find("Audio3")).GetComponent<AudioSource>().clip);
	}
}

/*
 * Inspector-set list of sound effect clips plus a pitch range, 0.9–1.1 by default.
 */
using UnityEngine;

public class SoundManagerSFXList : MonoBehaviour
{
	public AudioClip[] sfxlist;

	public Vector2 PitchRange = new Vector2(0.9f, 1.1f);
}

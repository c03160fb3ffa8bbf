/*
 * Serializable settings for one audio source: a loop flag and loop bounds.
 */
using System;
using UnityEngine;

[Serializable]
public class LoopedObject
{
	public bool isLoop;

	public GameObject go;

	public AudioSource audioSource;

	public float loopStart;

	public float loopEnd;
}

/*
 * Serializable record pairing a sound effect name with its AudioSource and a random flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SFXObject
{
	public string name;

	public AudioSource audioSource;

	public bool isRandom;

	public SFXObject(string _name, AudioSource _audioSource, bool _isRandom)
	{
		name = _name;
		audioSource = _audioSource;
		isRandom = _isRandom;
	}
}

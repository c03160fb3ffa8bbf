/*
 * Each frame tints the Light by its color from Start times a random factor, (1 - Random.value *
 * frequency) * amplitude + base2; with the defaults the factor falls between 0.5 and 1.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class FlickeringLight : MonoBehaviour
{
	[SerializeField]
	protected float amplitude = 1.0f;
	[SerializeField]
	protected float base2;
	[SerializeField]
	protected float frequency = 0.5f;
	[SerializeField]
	protected float phase;

	private Color originalColor;

	private void Start()
	{
		originalColor = GetComponent<Light>().color;
	}


	private void Update()
	{
		Light light = GetComponent<Light>();
		light.color = originalColor*EvalWave();
	}


	private float EvalWave()
	{
		
		float x = (Time.time + phase)*frequency;
		x -= Mathf.Floor(x);              // normalized value (0..1)
		float u = 1.0f - Random.value * frequency;

			return (u*amplitude + base2);
		
	}
}

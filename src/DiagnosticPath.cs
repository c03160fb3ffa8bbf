/*
 * MonoBehaviour whose Start and Update callbacks are both empty, so it does nothing.
 */
using UnityEngine;

public class DiagnosticPath : MonoBehaviour
{
	public DiagnosticPath()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}

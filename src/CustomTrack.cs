/*
 * Plain data holder for a custom track: its folder path, its type, gravity, camera render distance
 * and a post-processing switch.
 */
using UnityEngine;

public class CustomTrack
{
	public CustomTrack()
	{
	}
	public string pathToFolder = string.Empty;

	public string type = string.Empty;

	public Vector3 gravity;

	public int cameraRenderingDistance = 3000;

	public bool disablePostProcessing;
}

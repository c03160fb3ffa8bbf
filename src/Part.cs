/*
 * Holds one part's name, placement, scale, reflection flag and scene object.
 */
using UnityEngine;

public class Part
{
	public Part()
	{
	}

	public string p_name;

	public Vector3 p_position;

	public Vector3 p_rotation;

	public float p_scale;

	public bool p_reflection;

	public GameObject p_handle;
}

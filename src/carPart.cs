/*
 * Holds the state of one car part: its scene object, mount and progress flags, conditions, tuning
 * ID, paint, livery and quality.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class carPart
{
	public carPart()
	{
	}

	/// <summary>
	/// Takes the name from the object and starts at full condition, white color, paint type 0 and
	/// empty strings.
	/// </summary>
	public carPart(GameObject go)
	{
		this.name = go.name;
		this.handle = go;
		this.switched = false;
		this.inprogress = false;
		this.condition = 1f;
		this.unmounted = false;
		this.tunedID = string.Empty;
		this.color = Color.white;
		this.paintType = 0;
		this.conditionStructure = 1f;
		this.conditionPaint = 1f;
		this.livery = string.Empty;
		this.liveryStrength = 1f;
		this.adtionalString = string.Empty;
		this.mountUnmountWith = new List<string>();
		this.quality = 0;
	}

	/// <summary>
	/// A part counts as tuned only when tunedID is non-empty and differs from name, e.g. name
	/// "door" with tunedID "door" is not tuned.
	/// </summary>
	public bool IsTuned()
	{
		return !(this.tunedID == string.Empty) && !(this.tunedID == this.name);
	}

	public string GetIDWithTuned()
	{
		if (!(this.tunedID == string.Empty) && !(this.tunedID == this.name))
		{
			return this.tunedID;
		}
		return this.name;
	}

	public GameObject handle;

	public string name = string.Empty;

	public bool switched;

	public bool inprogress;

	public float condition = 1f;

	public bool unmounted;

	public string tunedID = string.Empty;

	public List<string> mountUnmountWith = new List<string>();

	public Color color;

	public int paintType;

	/// <summary>
	/// This field and the next have no initializer, so the parameterless constructor leaves them at
	/// 0 while the GameObject constructor sets them to 1.
	/// </summary>
	public float conditionStructure;

	public float conditionPaint;

	public string livery;

	public float liveryStrength;

	public bool outsaidRustEnabled;

	public string adtionalString;

	public int quality;
}

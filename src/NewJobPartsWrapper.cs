/*
 * Serializable record of one part group in a job: type, subtype, description, part list and count,
 * and per-part done and found flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NewJobPartsWrapper
{
	public string type;

	public string desc = string.Empty;

	public string subtype;

	public int partsCount;

	public List<string> partList;

	public bool easyMode;

	public bool _done;

	public bool[] _partdone;

	public bool[] _partfound;

	public string[] _name;
}

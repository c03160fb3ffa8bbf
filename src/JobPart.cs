/*
 * Serializable record of one job part, with its part names and per-part done, found and name
 * arrays.
 */
using System.Collections.Generic;

[System.Serializable]
public class JobPart
{
	public string type;

	public string subtype;

	public int partsCount;

	public List<string> partList;

	public bool easyMode;

	public string desc = string.Empty;

	public bool _done;

	public bool[] _partdone;

	public bool[] _partfound;

	public string[] _name;
}

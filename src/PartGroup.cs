/*
 * Component that reports its object's hierarchy path without the root name and, when showPivot is
 * set, draws pivot markers in the Scene view.
 */
using UnityEngine;

public class PartGroup : MonoBehaviour
{
	public bool showPivot;

	public string GetGameObjectPathWithoutRoot()
	{
		string text = base.gameObject.name;
		GameObject gameObject = base.gameObject;
		int num = 0;
		while (gameObject.transform.parent != null)
		{
			gameObject = gameObject.transform.parent.gameObject;
			text = gameObject.name + '/' + text;
			num++;
		}
		// Drops the root's name and its slash, so Root/Body/Door becomes Body/Door; with no
		// parent, IndexOf gives -1 and the whole name is returned.
		int pathStart = text.IndexOf("/") + 1;
		text = text.Substring(pathStart, text.Length - pathStart);
		return text;
	}

	private void OnDrawGizmos()
	{
		if (showPivot)
		{
			Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
			Gizmos.DrawWireCube(base.transform.position, new Vector3(0.01f, 0.01f, 0.01f));
			// Lines follow the world up and forward axes, not the object's own, each one unit long
			// with a small cube at each end.
			Vector3 vector = Vector3.up * 0.5f;
			Gizmos.DrawLine(base.transform.position - vector, base.transform.position + vector);
			Gizmos.DrawWireCube(base.transform.position - vector, new Vector3(0.01f, 0.01f, 0.01f));
			Gizmos.DrawWireCube(base.transform.position + vector, new Vector3(0.01f, 0.01f, 0.01f));
			Vector3 forwardOffset = Vector3.forward * 0.5f;
			Gizmos.DrawLine(base.transform.position - forwardOffset, base.transform.position + forwardOffset);
			Gizmos.DrawWireCube(base.transform.position - forwardOffset, new Vector3(0.01f, 0.01f, 0.01f));
			Gizmos.DrawWireCube(base.transform.position + forwardOffset, new Vector3(0.01f, 0.01f, 0.01f));
		}
	}
}

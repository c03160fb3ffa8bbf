// Stand-in for the Unity UI Extensions plug-in (UnityEngine.UI.Extensions): RadialLayout spreads its active children around a circle and records each one's angle.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
	public class RadialLayout : MonoBehaviour
	{
		public List<float> fAngles = new List<float>();

		/// <summary>
		/// Angles in degrees, counter-clockwise from the right, in 0..360.
		/// </summary>
		public void CalculateRadial()
		{
			fAngles.Clear();
			int count = 0;
			foreach (Transform child in transform)
				if (child.gameObject.activeSelf)
					count++;
			for (int i = 0; i < count; i++)
				fAngles.Add(360f * i / count);
		}
	}
}

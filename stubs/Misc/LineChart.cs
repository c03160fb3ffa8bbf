// Stand-in for the ProChart plug-in (CP.ProChart): the line chart holds its data and line colours; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace CP.ProChart
{
	/// <summary>
	/// One row per line, one column per point.
	/// </summary>
	public class ChartData2D
	{
		List<List<float>> m_rows = new List<List<float>>();

		public float this[int row, int column]
		{
			get { return m_rows[row][column]; }
			set
			{
				while (m_rows.Count <= row)
					m_rows.Add(new List<float>());
				while (m_rows[row].Count <= column)
					m_rows[row].Add(0f);
				m_rows[row][column] = value;
			}
		}

		public void Clear() { m_rows.Clear(); }
	}

	public class LineChart : MonoBehaviour
	{
		public ChartData2D chartData = new ChartData2D();
		public List<Color> lineColors = new List<Color>();
	}
}

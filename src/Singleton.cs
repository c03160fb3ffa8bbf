using UnityEngine;

/// <summary>
/// Instance is the scene's T, or, when none exists, a T on a new object kept across scene loads,
/// so data such as the taken items survives the trip back to the garage.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<T>();
			}
			if (m_instance == null)
			{
				GameObject singleton = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(singleton);
				m_instance = singleton.AddComponent<T>();
			}
			return m_instance;
		}
	}
}

/*
 * Sends a message to the Unity console only while DevTools.DevMode is true.
 */
using UnityEngine;

public class DevTools
{
	public DevTools()
	{
	}

	public static void Debug(object message)
	{
		if (!DevTools.DevMode)
		{
			return;
		}
		UnityEngine.Debug.Log(message);
	}

	public static bool DevMode;
}

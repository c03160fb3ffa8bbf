/*
 * Static development switches shared across the game; workshop loading and save-based test track
 * loading default to on, and a preset car name is given.
 */
using UnityEngine;

public class DevSettings
{
	public DevSettings()
	{
	}

	public static bool DevMode;

	public static bool TestPartsOnNull;

	public static bool LoadFromWorkshop = true;

	public static bool TestTrackLoadFromSave = true;

	public static string TestTrackLoadCarName = "car_paganizondarevolucion";

	public static bool LockCursorInEditor;
}

/*
 * Declares a Singleton<XboxConnectedStorageManager> subclass with no members of its own.
 */
using UnityEngine;

public class XboxConnectedStorageManager : Singleton<XboxConnectedStorageManager>
{
}

/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

using Rewired;

public class SetInputModule : MonoBehaviour {

}

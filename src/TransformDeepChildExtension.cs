/*
 * Searches a hierarchy depth-first by name: Transform.Find on aParent first, then each child's
 * subtree in order, returning null when nothing matches.
 */
using UnityEngine;

public static class TransformDeepChildExtension
{
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        Transform result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach(Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }
        return null;
    }
}

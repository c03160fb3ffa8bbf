using UnityEngine;
using System;
[Serializable]
public enum MyEvents
{
    CHANGE_COLOR,
    JUMP,
    /// <summary>
    /// LENGTH follows the real entries, so its value equals their count, which is 2.
    /// </summary>
    LENGTH
}
#if DUPLICATE_DECLARATIONS // PaintType.cs holds the fuller declaration
[Serializable]
public enum PaintType{
	Metallic,
	Unpainted,
	Matt,
	Pearl,
	Chameleon,
}
#endif

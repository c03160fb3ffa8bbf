using UnityEngine;

namespace Ui_Examine
{
    /// <summary>
    /// One option of the pie menu: whether it can be picked, and the angles (degrees) of its
    /// slice borders.
    /// </summary>
    public class Element
    {
        public bool IsAvailable;
        public Vector2 AngleRangeOfborders;
    }
}

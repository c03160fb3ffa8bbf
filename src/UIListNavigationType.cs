    /*
     * A UI list navigates either vertically (0) or horizontally (1).
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum UIListNavigationType
    {
      Vertical,
      Horizontal,
    }

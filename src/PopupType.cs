    /*
     * Four popup kinds, Normal = 0 through Buy = 3, in declaration order.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum PopupType
    {
      Normal,
      Moving,
      GameMode,
      Buy,
    }

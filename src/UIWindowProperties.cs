    /*
     * Serializable so Unity can store it: a window name with an active flag.
     */
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public struct UIWindowProperties
    {
      public string name;
      public bool isActive;
    }

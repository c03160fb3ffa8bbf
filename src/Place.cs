    /*
     * Two places, Junkyard = 0 and Shed = 1; no other value is named.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum Place
    {
      Junkyard,
      Shed,
    }

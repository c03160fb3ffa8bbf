    /*
     * Five start-light states: Stage = 0, three yellows 1–3, then Green = 4.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum StartLightType
    {
      Stage,
      Yellow1,
      Yellow2,
      Yellow3,
      Green,
    }

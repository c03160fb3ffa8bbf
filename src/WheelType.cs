    /*
     * Four wheel positions, front pair first: FrontLeft = 0 through RearRight = 3.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum WheelType
    {
      FrontLeft,
      FrontRight,
      RearLeft,
      RearRight,
    }

    /*
     * Upgrade states: Unlocked = 0, Locked = 1, Available = 2.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum UpgradeState
    {
      Unlocked,
      Locked,
      Available,
    }

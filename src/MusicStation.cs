    /*
     * Names three music stations: Music1 = 0, Music2 = 1, User = 2.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum MusicStation
    {
      Music1,
      Music2,
      User,
    }

    /*
     * Three sharpening modes: Standard = 0, Photographic = 1, PhotographicFast = 2.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;

    namespace Prism.Utils
    {
      public enum SharpenType
      {
        Standard,
        Photographic,
        PhotographicFast,
      }
    }

    /*
     * Six paint finishes, Metallic = 0 through Chrome = 5, with Unpainted as 1.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum PaintType
    {
      Metallic,
      Unpainted,
      Matt,
      Pearl,
      Chameleon,
      Chrome,
    }

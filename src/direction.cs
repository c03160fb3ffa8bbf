    /*
     * Directions front = 0 through down = 5, with none = 6; the zero default is front.
     */
    using System.Runtime.CompilerServices;

    public enum direction
    {
      front,
      up,
      right,
      left,
      back,
      down,
      none,
    }

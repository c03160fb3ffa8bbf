    /*
     * Three sort orders: by date = 0, by condition = 1, by alphabet = 2.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum SortType
    {
      ByDate,
      ByCondition,
      ByAlphabet,
    }

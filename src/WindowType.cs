    /*
     * Window kinds numbered from CarInfo = 0 to SellPerCondition = 4.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum WindowType
    {
      CarInfo,
      /// <summary>
      /// Default shares value 0 with CarInfo, so CarBuy is still 1.
      /// </summary>
      Default = CarInfo,
      CarBuy,
      CheckOrder,
      CarParking,
      SellPerCondition,
    }

    /*
     * Ten shop identifiers, RimsShop = 0 through GearboxShop = 9; values are positional.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Inserting a member shifts every later value.
    /// </summary>
    public enum ShopID
    {
      RimsShop,
      MainShop,
      BodyShop,
      TireShop,
      LicensePlateShop,
      InteriorShop,
      TuningShop,
      BodyTuningShop,
      WorkshopBodyShop,
      GearboxShop,
    }

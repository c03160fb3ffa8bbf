    /*
     * Scene kinds with None = 0, so a zero value means no scene; CustomTrack is 14.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public enum SceneType
    {
      None,
      /// <summary>
      /// Junkyard is 1 here but 0 in Place, so the two don't convert directly.
      /// </summary>
      Junkyard,
      Shed,
      Showroom,
      Garage,
      Auction,
      TestTrack,
      RaceTrack,
      Salon,
      Parking,
      Menu,
      FunTrack,
      OffroadTrack,
      DragStrip,
      CustomTrack,
    }

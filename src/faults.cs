    /*
     * Fault kinds grouped by prefix: engine 0–6, susp 7–9, brakes 10, exhaust 11, gearbox 12–14,
     * e_starter 15.
     */
    using System.Runtime.CompilerServices;

    public enum faults
    {
      engineGeneral,
      enginePower,
      engineNoise,
      engineOil,
      engineFilters,
      engineTiming,
      engineDontStart,
      suspGeneral,
      suspControl,
      suspKnocking,
      brakesGeneral,
      exhaustGeneral,
      gearboxGeneral,
      gearboxUnit,
      gearboxClutch,
      e_starter,
    }

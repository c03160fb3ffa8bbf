    /*
     * Game modes from Garage = 0 to None = 20; because None is last, an unset field defaults to
     * Garage, not None.
     */
    using System.Runtime.CompilerServices;

    public enum gameMode
    {
      Garage,
      GarageDisassemble,
      GarageAssemble,
      InteriorDisassemble,
      InteriorAssemble,
      Interior,
      PartSelect,
      UI,
      PhotoMode,
      PartMount,
      PartUnMount,
      GroupUnMount,
      GroupMount,
      PartSelectMount,
      ExamineCondition,
      CarDrive,
      PathTest,
      ExamineTools,
      Dyno,
      Benchmark,
      None,
    }

    /*
     * Identifies tracked statistics; each member's name is its text and its position is its
     * number, so renaming changes the text and inserting or reordering shifts every later value.
     */
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Values run from stat_bolts = 0 to grind_facility = 42. Member names keep the lower-case stat_
    /// prefix, so ToString() returns exactly that text.
    /// </summary>
    public enum StatisticID
    {
      stat_bolts,
      stat_balancedwheels,
      stat_perfectcarsale,
      stat_pojdzienahandel,
      stat_tollsunlocked,
      stat_moneyspend,
      stat_gameover,
      stat_moneycollect,
      stat_carfix,
      stat_wrench,
      stat_oilwarning,
      stat_tomuchoil,
      stat_collection,
      stat_ordercanceled,
      stat_interior,
      stat_moreexp,
      stat_moremoney,
      /// <summary>
      /// Separate from stat_tollsunlocked, which is 4; this member is 17.
      /// </summary>
      stat_toolsunlocked,
      stat_parking,
      stat_auction,
      stat_carsbarn,
      stat_undone,
      stat_carsjunkyard,
      stat_bodyfix,
      stat_partfix,
      stat_hellcatfix,
      stat_paintcar,
      stat_testride,
      stat_factorycolor,
      stat_maxgarage,
      stat_fastscrews,
      stat_classic,
      stat_discount,
      stat_nomoney,
      stat_racer,
      stat_salon,
      stat_scigant,
      stat_tablet,
      stat_dealer,
      stat_songs,
      stat_examine,
      /// <summary>
      /// These last two, 41 and 42, lack the stat_ prefix the other 41 members carry.
      /// </summary>
      grind_money,
      grind_facility,
    }

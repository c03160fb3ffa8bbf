/*
 * Backs the achievement system with Steam through SteamConnect.Instance. Init builds an ordered
 * list of entries, each tying an achievement to a statistic and a threshold, then waits for Steam
 * and loads each entry's current amount. IncrementStat reads a stat from Steam and adds the
 * increment. It checks the entries bound to that stat by list position and requests an unlock for
 * each one whose threshold is met, then writes the new total back. The switch addresses entries by
 * index, so the order of the Add calls must match the indices used there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Child class to handle steam achievements
/// </summary>
public class SteamAchievements : BaseAchievements
{
	public override IEnumerator Init()
	{
		// The 60 entries take positions 0 to 59 in the order added, and IncrementStat uses those
		// positions. Inserting, removing or reordering an Add shifts every later mapping.
		AchievementsList = new List<IncrementAchievement>();
		// Tiers share one statistic with falling thresholds, gold first: 1000, 100 and 20 balanced
		// wheels sit at indices 0, 1 and 2. Each entry starts at amount 0 and not done.
		AchievementsList.Add(new IncrementAchievement(AchievementID.wulkanizator_gold, 		StatisticID.stat_balancedwheels, 	1000, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.wulkanizator_silver, 	StatisticID.stat_balancedwheels, 	100, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.wulkanizator_bronze, 	StatisticID.stat_balancedwheels, 	20, 		0, false));
		// Index 3 is declared against stat_pojdzienahandel, but IncrementStat checks it in the
		// stat_dealer case, so it completes once the dealer total reaches 1.
		AchievementsList.Add(new IncrementAchievement(AchievementID.pojdzienahandel, 		StatisticID.stat_pojdzienahandel, 	1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.gadgeciarz, 				StatisticID.stat_toolsunlocked, 		6, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.bomniestac_gold, 		StatisticID.stat_moneyspend, 		1000000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.bomniestac_silver, 		StatisticID.stat_moneyspend, 		100000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.bomniestac_bronze, 		StatisticID.stat_moneyspend, 		10000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.gameover, 				StatisticID.stat_gameover, 			1, 	0, false));
		// All three money-collect tiers use threshold 1. IncrementStat checks them with a fixed
		// value of 1, so they complete together.
		AchievementsList.Add(new IncrementAchievement(AchievementID.liczysiekasa_gold, 		StatisticID.stat_moneycollect, 		1, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.liczysiekasa_silver, 	StatisticID.stat_moneycollect, 		1, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.liczysiekasa_bronze, 	StatisticID.stat_moneycollect, 		1, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.specjalista_gold, 		StatisticID.stat_carfix, 			1500, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.specjalista_silver, 	StatisticID.stat_carfix, 			750, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.specjalista_bronze, 	StatisticID.stat_carfix, 			375, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.mistrzklucza_gold, 		StatisticID.stat_wrench, 			500000, 0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.mistrzklucza_silver, 	StatisticID.stat_wrench, 			100000, 0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.mistrzklucza_bronze, 	StatisticID.stat_wrench, 			1000, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.krew, 					StatisticID.stat_oilwarning, 		1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.cozaduzo, 				StatisticID.stat_tomuchoil, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.wybredny_gold, 			StatisticID.stat_ordercanceled, 	1000, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.wybredny_silver, 		StatisticID.stat_ordercanceled, 	500, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.wybredny_bronze,		StatisticID.stat_ordercanceled, 	100, 	0, false));

		AchievementsList.Add(new IncrementAchievement(AchievementID.liczysiewnetrze, 		StatisticID.stat_interior, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.moreexp, 				StatisticID.stat_moreexp, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.moremoney, 				StatisticID.stat_moremoney, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.parkingowy, 				StatisticID.stat_parking, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.licytator, 				StatisticID.stat_auction, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.smieciarz, 				StatisticID.stat_carsbarn, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.brakzartow, 				StatisticID.stat_undone, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.zlomek, 					StatisticID.stat_carsjunkyard, 		1, 		0, false));

		AchievementsList.Add(new IncrementAchievement(AchievementID.siewyklepie_gold,		StatisticID.stat_bodyfix, 			1000, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.siewyklepie_silver,		StatisticID.stat_bodyfix, 			500, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.siewyklepie_bronze,		StatisticID.stat_bodyfix, 			100, 	0, false));

		AchievementsList.Add(new IncrementAchievement(AchievementID.regeneracja_gold,		StatisticID.stat_partfix, 			1000, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.regeneracja_silver,		StatisticID.stat_partfix, 			500, 	0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.regeneracja_bronze,		StatisticID.stat_partfix, 			100, 	0, false));

		// From here the indices run 37 to 59. Index 37 shares stat_carfix with the tiers at 12 to
		// 14 but needs only 1.
		AchievementsList.Add(new IncrementAchievement(AchievementID.owalone, 				StatisticID.stat_carfix, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.dream, 					StatisticID.stat_hellcatfix, 		1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.liczysiewyglad, 			StatisticID.stat_paintcar, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.test, 					StatisticID.stat_testride, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.zfabryki, 				StatisticID.stat_factorycolor, 		1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.boss, 					StatisticID.stat_maxgarage, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.szybki, 					StatisticID.stat_fastscrews, 			1, 		0, false));
		// Index 44 needs a total of 100 on stat_classic, the value
		// AchievementSystem.AchievementEventType.ItemOldo maps to.
		AchievementsList.Add(new IncrementAchievement(AchievementID.kiedysbyly, 				StatisticID.stat_classic, 			100, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.wszyscy, 				StatisticID.stat_discount, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.bieda, 					StatisticID.stat_nomoney, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.racer, 					StatisticID.stat_racer, 				1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.salon, 					StatisticID.stat_salon, 				1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.scigant, 				StatisticID.stat_scigant, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.internet, 				StatisticID.stat_tablet, 			1, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.dealer_gold, 			StatisticID.stat_dealer, 		1000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.dealer_silver, 			StatisticID.stat_dealer, 		100, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.dealer_bronze, 			StatisticID.stat_dealer, 		25, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.muzyk_gold, 				StatisticID.stat_songs, 				10000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.muzyk_silver, 			StatisticID.stat_songs, 				1000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.muzyk_bronze, 			StatisticID.stat_songs, 				100, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.odkrywca_gold, 			StatisticID.stat_examine, 			10000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.odkrywca_silver, 		StatisticID.stat_examine, 			1000, 		0, false));
		AchievementsList.Add(new IncrementAchievement(AchievementID.odkrywca_bronze, 		StatisticID.stat_examine, 			250, 		0, false));

		// wait until steam init
		while (!SteamConnect.Instance.isInitialized())
		{
			// Polls once per frame until SteamConnect reports ready. StartCoroutine runs the code
			// above before the first yield, so the list exists by the time Awake returns.
			yield return new WaitForEndOfFrame();
		}

		// get currentAmount from steam
		foreach (var d in AchievementsList)
		{
			// Each entry is seeded from the stored Steam stat, so all tiers of one stat get the
			// same value. IsDone keeps its constructor value.
			d.CurrentAmount = GetData(d.StatCode);
		}
	}

	/// <summary>
	/// The amount is added to the value stored in Steam, not to the cached CurrentAmount. Example:
	/// stat_carfix stored as 374 plus 1 gives 375, which meets index 14's threshold of 375 and
	/// calls SendUnlock(14). SendUnlock receives the list index. Any entry whose threshold is met
	/// calls it again on every later increment, since IsDone is neither read nor set here.
	/// </summary>
	public override void IncrementStat(int _StatCode, int amount)
	{
		int temp = SteamConnect.Instance.GetStat(_StatCode);

		int newAmount = temp + amount;

		// Stat codes without a case skip all checks but are still saved by the SetStat call after
		// the switch.
		switch ((StatisticID)_StatCode)
		{
			// WULKANIZATOR
			case StatisticID.stat_balancedwheels:
				// Tiers are checked separately. A total of 150 sets CurrentAmount to 150 on
				// indices 0, 1 and 2, and only index 1 (100) and index 2 (20) meet their
				// thresholds.
				if (AchievementsList[0].GetDataFromInt(newAmount)) SendUnlock(0);
				if (AchievementsList[1].GetDataFromInt(newAmount)) SendUnlock(1);
				if (AchievementsList[2].GetDataFromInt(newAmount)) SendUnlock(2);
				break;

			// GADGETCIARZ
			case StatisticID.stat_toolsunlocked:
				if (AchievementsList[4].GetDataFromInt(newAmount)) SendUnlock(4);
				break;
			
			// BOMNIEK
			case StatisticID.stat_moneyspend:
				if (AchievementsList[5].GetDataFromInt(newAmount)) SendUnlock(5);
				if (AchievementsList[6].GetDataFromInt(newAmount)) SendUnlock(6);
				if (AchievementsList[7].GetDataFromInt(newAmount)) SendUnlock(7);
				break;
			// Indices 47 to 49 have threshold 1, so the first increment of each of these stats
			// completes its achievement.
			case StatisticID.stat_racer:
				if (AchievementsList[47].GetDataFromInt(newAmount)) SendUnlock(47);
				break;
			case StatisticID.stat_salon:
				if (AchievementsList[48].GetDataFromInt(newAmount)) SendUnlock(48);
				break;
			case StatisticID.stat_scigant:
				if (AchievementsList[49].GetDataFromInt(newAmount)) SendUnlock(49);
				break;
			
			// GAME OVER!
			case StatisticID.stat_gameover:
				// Totals above 3 return before SetStat. A stored 3 plus 1 gives 4, which leaves
				// the stat at 3; totals of 1 to 3 meet index 8's threshold of 1.
				if(newAmount > 3) return;
				if (AchievementsList[8].GetDataFromInt(newAmount)) SendUnlock(8);
				break;
			
			// LICZY SIE KASA...
			case StatisticID.stat_moneycollect:
				// Only an increment of exactly 1 counts; the entries are then checked against 1
				// instead of the running total.
				if(amount != 1) break;
				// SetStat still runs after the break, so an amount of 5 raises the stored total by
				// 5 but checks no entry.
				if (AchievementsList[9].GetDataFromInt(1)) SendUnlock(9);
				if (AchievementsList[10].GetDataFromInt(1)) SendUnlock(10);
				if (AchievementsList[11].GetDataFromInt(1)) SendUnlock(11);
				break;
			
			// SPECJALISTA OD KAROSERII
			case StatisticID.stat_carfix:
				// Index 37 is checked with the three tiers, so the first car fix completes it,
				// while the tiers need 375, 750 and 1500.
				if (AchievementsList[12].GetDataFromInt(newAmount)) SendUnlock(12);
				if (AchievementsList[13].GetDataFromInt(newAmount)) SendUnlock(13);
				if (AchievementsList[14].GetDataFromInt(newAmount)) SendUnlock(14);
				if (AchievementsList[37].GetDataFromInt(newAmount)) SendUnlock(37);
				break;
			
			// MISTRZ KLUCZA
			case StatisticID.stat_wrench:
				if (AchievementsList[15].GetDataFromInt(newAmount)) SendUnlock(15);
				if (AchievementsList[16].GetDataFromInt(newAmount)) SendUnlock(16);
				if (AchievementsList[17].GetDataFromInt(newAmount)) SendUnlock(17);
				break;
			
			// KREW
			case StatisticID.stat_oilwarning:
				if (AchievementsList[18].GetDataFromInt(newAmount)) SendUnlock(18);
				break;

			// COZA, COZA!
			case StatisticID.stat_tomuchoil:
				if (AchievementsList[19].GetDataFromInt(newAmount)) SendUnlock(19);
				break;
			
			// WYBREDNY KLIENT
			case StatisticID.stat_ordercanceled:
				// Thresholds 1000, 500 and 100. AchievementEventType.CancelJobSpawnNextOrAccept
				// maps to this stat.
				if (AchievementsList[20].GetDataFromInt(newAmount)) SendUnlock(20);
				if (AchievementsList[21].GetDataFromInt(newAmount)) SendUnlock(21);
				if (AchievementsList[22].GetDataFromInt(newAmount)) SendUnlock(22);
				break;
			
			// LICZY SIE WNETRZE!
			case StatisticID.stat_interior:
				if (AchievementsList[23].GetDataFromInt(newAmount)) SendUnlock(23);
				break;
			
			// MORE EXP!
			case StatisticID.stat_moreexp:
				// Reached through AchievementEventType.BonusToExp; the next case is reached
				// through BonusToMoney.
				if (AchievementsList[24].GetDataFromInt(newAmount)) SendUnlock(24);
				break;
			
			// MORE MONEY!
			case StatisticID.stat_moremoney:
				if (AchievementsList[25].GetDataFromInt(newAmount)) SendUnlock(25);
				break;
			
			// CZTERY KOLA
			case StatisticID.stat_parking:
				if (AchievementsList[26].GetDataFromInt(newAmount)) SendUnlock(26);
				break;

			// LICYTATOR
			case StatisticID.stat_auction:
				// AchievementStat.CarAuctionWon in AchievementSystem maps to this stat.
				if (AchievementsList[27].GetDataFromInt(newAmount)) SendUnlock(27);
				break;
			case StatisticID.stat_carsbarn:
				if (AchievementsList[28].GetDataFromInt(newAmount)) SendUnlock(28);
				break;
			case StatisticID.stat_undone:
				if (AchievementsList[29].GetDataFromInt(newAmount)) SendUnlock(29);
				break;
			case StatisticID.stat_carsjunkyard:
				if (AchievementsList[30].GetDataFromInt(newAmount)) SendUnlock(30);
				break;
			case StatisticID.stat_bodyfix:
				if (AchievementsList[31].GetDataFromInt(newAmount)) SendUnlock(31);
				if (AchievementsList[32].GetDataFromInt(newAmount)) SendUnlock(32);
				if (AchievementsList[33].GetDataFromInt(newAmount)) SendUnlock(33);
				break;
			case StatisticID.stat_partfix:
				if (AchievementsList[34].GetDataFromInt(newAmount)) SendUnlock(34);
				if (AchievementsList[35].GetDataFromInt(newAmount)) SendUnlock(35);
				if (AchievementsList[36].GetDataFromInt(newAmount)) SendUnlock(36);
				break;
			case StatisticID.stat_hellcatfix:
				if (AchievementsList[38].GetDataFromInt(newAmount)) SendUnlock(38);
				break;
			case StatisticID.stat_paintcar:
				if (AchievementsList[39].GetDataFromInt(newAmount)) SendUnlock(39);
				break;
			case StatisticID.stat_testride:
				if (AchievementsList[40].GetDataFromInt(newAmount)) SendUnlock(40);
				break;
			case StatisticID.stat_factorycolor:
				if (AchievementsList[41].GetDataFromInt(newAmount)) SendUnlock(41);
				break;
			case StatisticID.stat_maxgarage:
				if (AchievementsList[42].GetDataFromInt(newAmount)) SendUnlock(42);
				break;
			case StatisticID.stat_fastscrews:
				if (AchievementsList[43].GetDataFromInt(newAmount)) SendUnlock(43);
				break;
			case StatisticID.stat_classic:
				// Index 44 needs a total of 100, so the hundredth single increment sends its
				// unlock.
				if (AchievementsList[44].GetDataFromInt(newAmount)) SendUnlock(44);
				break;
			case StatisticID.stat_discount:
				if (AchievementsList[45].GetDataFromInt(newAmount)) SendUnlock(45);
				break;
			case StatisticID.stat_nomoney:
				if (AchievementsList[46].GetDataFromInt(newAmount)) SendUnlock(46);
				break;
			case StatisticID.stat_tablet:
				if (AchievementsList[50].GetDataFromInt(newAmount)) SendUnlock(50);
				break;
			case StatisticID.stat_dealer:
				// Dealer tiers need 1000, 100 and 25 at indices 51 to 53, and index 3 needs 1.
				// Stats.CarSold routes here.
				if (AchievementsList[51].GetDataFromInt(newAmount)) SendUnlock(51);
				if (AchievementsList[52].GetDataFromInt(newAmount)) SendUnlock(52);
				if (AchievementsList[53].GetDataFromInt(newAmount)) SendUnlock(53);
				if (AchievementsList[3].GetDataFromInt(newAmount)) SendUnlock(3);
				break;
			case StatisticID.stat_songs:
				// Song tiers need 10000, 1000 and 100; the examine tiers below need 10000, 1000
				// and 250.
				if (AchievementsList[54].GetDataFromInt(newAmount)) SendUnlock(54);
				if (AchievementsList[55].GetDataFromInt(newAmount)) SendUnlock(55);
				if (AchievementsList[56].GetDataFromInt(newAmount)) SendUnlock(56);
				break;
			case StatisticID.stat_examine:
				if (AchievementsList[57].GetDataFromInt(newAmount)) SendUnlock(57);
				if (AchievementsList[58].GetDataFromInt(newAmount)) SendUnlock(58);
				if (AchievementsList[59].GetDataFromInt(newAmount)) SendUnlock(59);
				break;
		}
		// Runs after the checks, so unlock requests for a total go out before that total is
		// stored. The game-over early return skips it.
		SteamConnect.Instance.SetStat(_StatCode, newAmount);
	}

	public override int GetStatValue(int statisticID)
	{
		// Reads straight from Steam, so the result can differ from an entry's cached
		// CurrentAmount.
		return SteamConnect.Instance.GetStat(statisticID);
	}

	public override void SendUnlock(int achievementID)
	{
		SteamConnect.Instance.SetActiveAchievement(achievementID);
	}

	public override void SendData(int statisticID, int currentAmount)
	{
		// Writes an absolute value without checking any entry, unlike IncrementStat.
		SteamConnect.Instance.SetStat(statisticID, currentAmount);
	}

	public override int GetData(int statisticID)
	{
		// Same Steam read as GetStatValue; Init uses it to seed each entry.
		return SteamConnect.Instance.GetStat(statisticID);
	}
}

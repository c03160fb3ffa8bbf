/*
 * Scene component that fronts the achievement system. Awake creates a SteamAchievements backend
 * and starts its Init coroutine, and other code reaches the component through the static Get,
 * which finds and caches the first instance in the scene. Stat reads and increments are passed to
 * the backend, and the nested enums give gameplay names to StatisticID values.
 */
using UnityEngine;

/// <summary>
/// Handle statistics and achievements
/// </summary>
public class AchievementSystem : MonoBehaviour 
{
	private BaseAchievements baseAchievements;

	static AchievementSystem m_instance = null;

	void Awake()
	{
		baseAchievements = new SteamAchievements();
		StartCoroutine(baseAchievements.Init());
	}

	public int GetStatValue(StatisticID statistic)
	{
		return baseAchievements.GetStatValue((int)statistic);
	}

	public enum AchievementEventType { ItmePerfectRepair = (int)StatisticID.stat_carfix, BonusToExp = (int)StatisticID.stat_moreexp, BonusToMoney = (int)StatisticID.stat_moremoney, CancelJobSpawnNextOrAccept = (int)StatisticID.stat_ordercanceled, ItemHellcat = (int)StatisticID.stat_hellcatfix, ItemOldo = (int)StatisticID.stat_classic }
	public enum Stats { CarSold = (int)StatisticID.stat_dealer, CarSoldOnTop = (int)StatisticID.stat_perfectcarsale }
	public enum AchievementStat { CarAuctionWon = (int)StatisticID.stat_auction }

	public void IncrementStat(int statCode, int amount = 1)
	{
		baseAchievements.IncrementStat(statCode, amount);   
	}

	public void IncrementStat(System.Enum stat, int amount = 1)
	{
		// Convert.ToInt32 gives the enum's underlying value, so a member such as Stats.CarSold
		// reaches the int overload as the StatisticID code it was declared with.
		IncrementStat(System.Convert.ToInt32(stat), amount);
	}

	// get shortcut
	public static AchievementSystem Get()
	{
		if (m_instance == null)
		{
			m_instance = GameObject.FindObjectOfType<AchievementSystem>();
		}
		return m_instance;
	}

	// prevent creating new one if already exist
	void OnDestroy()
	{
		if (m_instance == this)
			m_instance = null;
	}
}

// Stand-in for the Steamworks platform API (Steamworks namespace): keeps the user's stats and achievements in a file in the save folder, owns no DLC, has no workshop items; every upload fails.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultNoConnection = 3
	}

	public enum ERemoteStoragePublishedFileVisibility
	{
		k_ERemoteStoragePublishedFileVisibilityPublic,
		k_ERemoteStoragePublishedFileVisibilityFriendsOnly,
		k_ERemoteStoragePublishedFileVisibilityPrivate
	}

	public enum EWorkshopFileType
	{
		k_EWorkshopFileTypeFirst
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct PublishedFileId_t
	{
		public ulong m_PublishedFileId;

		public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }

		public override string ToString() { return m_PublishedFileId.ToString(); }
	}

	public struct UGCUpdateHandle_t
	{
		public static readonly UGCUpdateHandle_t Invalid = new UGCUpdateHandle_t(ulong.MaxValue);

		public ulong m_UGCUpdateHandle;

		public UGCUpdateHandle_t(ulong value) { m_UGCUpdateHandle = value; }
	}

	public static class SteamAPI
	{
		/// <summary>
		/// The stand-in's client is always there: its user stats are ready (the workshop is not).
		/// </summary>
		public static bool Init() { return true; }
	}

	public static class SteamApps
	{
		/// <summary>
		/// Test hook: no DLC is owned unless a test adds its id here.
		/// </summary>
		public static readonly HashSet<uint> ownedDlc = new HashSet<uint>();

		public static bool BIsDlcInstalled(AppId_t appID) { return ownedDlc.Contains(appID.m_AppId); }
	}

	public static class SteamUserStats
	{
		// What StoreStats writes to userstats.json in the save folder: stat values by name and the names of unlocked achievements.
		class Stored
		{
			public Dictionary<string, int> stats { get; set; } = new Dictionary<string, int>();
			public List<string> achievements { get; set; } = new List<string>();
		}

		static Stored stored;
		static string file;
		static Stored Current
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "userstats.json");
				if (stored == null || f != file)
				{
					file = f;
					stored = File.Exists(f) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(f)) : new Stored();
				}
				return stored;
			}
		}

		/// <summary>
		/// A stat never set reads as 0 and answers false.
		/// </summary>
		public static bool GetStat(string name, out int data) { return Current.stats.TryGetValue(name, out data); }

		public static bool SetStat(string name, int data)
		{
			Current.stats[name] = data;
			return true;
		}

		public static bool SetAchievement(string name)
		{
			if (!Current.achievements.Contains(name)) Current.achievements.Add(name);
			return true;
		}

		public static bool StoreStats()
		{
			string json = JsonSerializer.Serialize(Current);
			File.WriteAllText(file, json);
			return true;
		}
	}

	public static class SteamScreenshots
	{
		public static void TriggerScreenshot() {}
	}

	public static class SteamUGC
	{
		public static uint GetNumSubscribedItems() { return 0; }

		public static uint GetSubscribedItems(PublishedFileId_t[] items, uint maxEntries) { return 0; }

		public static bool GetItemInstallInfo(PublishedFileId_t item, out string folder)
		{
			folder = null;
			return false;
		}

		/// <summary>
		/// Not connected: no item is created.
		/// </summary>
		public static EResult CreateItem(AppId_t appId, EWorkshopFileType type, out PublishedFileId_t item)
		{
			item = default(PublishedFileId_t);
			return EResult.k_EResultNoConnection;
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t appId, PublishedFileId_t item) { return UGCUpdateHandle_t.Invalid; }

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string title) { return false; }

		public static bool SetItemDescription(UGCUpdateHandle_t handle, string description) { return false; }

		public static bool SetItemTags(UGCUpdateHandle_t handle, List<string> tags) { return false; }

		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility visibility) { return false; }

		public static bool SetItemContent(UGCUpdateHandle_t handle, string contentFolder) { return false; }

		public static bool SetItemPreview(UGCUpdateHandle_t handle, string previewFile) { return false; }

		public static EResult SubmitItemUpdate(UGCUpdateHandle_t handle, string changeNote) { return EResult.k_EResultNoConnection; }

		public static bool GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong processed, out ulong total)
		{
			processed = 0;
			total = 0;
			return false;
		}
	}
}

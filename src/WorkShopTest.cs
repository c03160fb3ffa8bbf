using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// Workshop access: lists the install folders of subscribed items (IsReady once done) and uploads
/// one item at a time, from creation through the submitted update.
/// </summary>
public class WorkShopTest : MonoBehaviour
{
	public class WorkshopItem
	{
		public string Title;
		public string Description;
		public List<string> Tags;
		public string ContentPath;
		public string PreviewPath;
		public ERemoteStoragePublishedFileVisibility Visibility;
		public PublishedFileId_t FileId;
	}

	[SerializeField]
	private uint appID;

	public List<string> itemsPaths = new List<string>();

	[HideInInspector]
	public bool IsReady;

	[HideInInspector]
	public bool UploadComplete;

	[HideInInspector]
	public bool UploadError;

	[HideInInspector]
	public PublishedFileId_t LastItemID;

	private UGCUpdateHandle_t updateHandle = UGCUpdateHandle_t.Invalid;

	private void Awake()
	{
		if (SteamConnect.Instance.isInitialized())
		{
			uint count = SteamUGC.GetNumSubscribedItems();
			PublishedFileId_t[] items = new PublishedFileId_t[count];
			SteamUGC.GetSubscribedItems(items, count);
			foreach (PublishedFileId_t item in items)
			{
				string folder;
				if (SteamUGC.GetItemInstallInfo(item, out folder))
				{
					itemsPaths.Add(folder);
				}
			}
		}
		IsReady = true;
	}

	public WorkshopItem CreateWorkshopItem(string title, string description, List<string> tags, string contentPath, string previewPath, ERemoteStoragePublishedFileVisibility visibility)
	{
		return new WorkshopItem { Title = title, Description = description, Tags = tags, ContentPath = contentPath, PreviewPath = previewPath, Visibility = visibility };
	}

	/// <summary>
	/// Creates the item on the workshop, then uploads it as its first version.
	/// </summary>
	public void AddWorkshopItem(WorkshopItem item, EWorkshopFileType fileType)
	{
		UploadComplete = false;
		PublishedFileId_t fileId;
		if (SteamUGC.CreateItem(new AppId_t(appID), fileType, out fileId) != EResult.k_EResultOK)
		{
			UploadError = true;
			UploadComplete = true;
			return;
		}
		item.FileId = fileId;
		LastItemID = fileId;
		UpdateItem(item, out updateHandle, true);
	}

	/// <summary>
	/// Sends the item's title, description, tags, visibility, content folder and preview (when
	/// given) as a new version of item.FileId.
	/// </summary>
	public void UpdateItem(WorkshopItem item, out UGCUpdateHandle_t handle, bool firstVersion)
	{
		UploadComplete = false;
		handle = SteamUGC.StartItemUpdate(new AppId_t(appID), item.FileId);
		updateHandle = handle;
		SteamUGC.SetItemTitle(handle, item.Title);
		SteamUGC.SetItemDescription(handle, item.Description);
		SteamUGC.SetItemTags(handle, item.Tags);
		SteamUGC.SetItemVisibility(handle, item.Visibility);
		SteamUGC.SetItemContent(handle, item.ContentPath);
		if (item.PreviewPath != null)
		{
			SteamUGC.SetItemPreview(handle, item.PreviewPath);
		}
		UploadError = SteamUGC.SubmitItemUpdate(handle, firstVersion ? "First version" : "Update") != EResult.k_EResultOK;
		UploadComplete = true;
	}

	/// <summary>
	/// Bytes sent and bytes in all of the running upload; zero when nothing is known.
	/// </summary>
	public Vector2 GetUploadProgress()
	{
		ulong processed, total;
		SteamUGC.GetItemUpdateProgress(updateHandle, out processed, out total);
		return new Vector2(processed, total);
	}
}

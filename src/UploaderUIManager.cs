/*
 * Drives a Steam Workshop upload screen for folders under StreamingAssets/Upload. Prepare waits
 * for the car bundle loader, localization and inventory to be ready, then fills the folder
 * dropdown and loads the first folder. PrepareGUIForOption reads that folder's upload_config.txt
 * into fields and labels and picks a preview image. StartUpload sends the fields to the workshop
 * script as a new item or as an update of package_id. WaitForUpoload polls progress, and after a
 * first successful upload it writes the new ID back so later uploads update the same item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using INI;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UploaderUIManager : MonoBehaviour
{
    [SerializeField] private WorkShopTest steamWorkshopScript;

    private Dropdown dropdownSelectFolder;

    private string packageName = string.Empty;
    private string packageDesc = string.Empty;
    private string packageID = string.Empty;
    private string pathToConfig = string.Empty;
    
    private string uploadType = string.Empty;
    private string packageVisibility = string.Empty;
    private string packageTag = string.Empty;
    private string directory = string.Empty;
    private string fileName = string.Empty;
    private string pathToPreview = string.Empty;
    /// <summary>
    /// The config is kept after PrepareGUIForOption so WaitForUpoload can change it and rewrite the
    /// file after an upload.
    /// </summary>
    private INIUnity ini;
    private Sprite sprite;
    [SerializeField]
    public Text TextProgressValue;
    [SerializeField]
    public Button ButtonUpload;

    /// <summary>
    /// Whether a preview image was found. Without one, the upload passes a null preview path.
    /// </summary>
    private bool havePreview;

    public FileInfo[] previewFiles;

    private void Awake()
    {
        StartCoroutine(Prepare());
    }

    private IEnumerator Prepare()
    {
        dropdownSelectFolder = transform.Find("WorkshopUploadInfo/DropdownSelectFolder").GetComponent<Dropdown>();
        TextProgressValue = transform.Find("WorkshopUploadInfo/TextProgressValue").GetComponent<Text>();
        ButtonUpload = transform.Find("WorkshopUploadInfo/ButtonUpload").GetComponent<Button>();
        // The controls stay disabled until the folder list is built, so nothing can be uploaded or
        // selected before the fields are filled.
        ButtonUpload.interactable = false;
        dropdownSelectFolder.interactable = false;
        TextProgressValue.text = "Connect to steam...";
        // Each wait is skipped when its singleton is absent.
        while (CarBundleLoader.Instance && !CarBundleLoader.Instance.Ready)
        {
            yield return new WaitForEndOfFrame();
        }

        while (Localization.Instance && !Localization.Instance.IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        while (GameInventory.Get() && !GameInventory.Get().IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        // Only direct subfolders become options, and their names are later used as the folder to
        // upload.
        string[] paths = Directory.GetDirectories(Application.streamingAssetsPath + "/Upload");
        List<Dropdown.OptionData> foldersOptionData = new List<Dropdown.OptionData>();
        foreach (var path in paths)
        {
            foldersOptionData.Add(new Dropdown.OptionData(Path.GetFileName(path)));
        }

        TextProgressValue.text = "-";
        dropdownSelectFolder.ClearOptions();
        dropdownSelectFolder.AddOptions(foldersOptionData);

        // With no folders, nothing is loaded and every package field keeps its empty default.
        if (paths != null && paths.Length > 0)
        {
            PrepareGUIForOption(0);
        }

        ButtonUpload.interactable = true;
        dropdownSelectFolder.interactable = true;
    }

    public void PrepareGUIForOption(int val)
    {
        directory = Application.streamingAssetsPath + "/Upload/";
        // The argument is not read; the dropdown's current value chooses the folder.
        fileName = dropdownSelectFolder.options[dropdownSelectFolder.value].text;
        pathToConfig = directory + string.Empty + fileName + "/upload_config.txt";
        DirectoryInfo di = new DirectoryInfo(directory + fileName);
        // A file qualifies when its name contains upload_preview and its extension is .png, .jpg
        // or .gif. The first match becomes the preview.
        previewFiles = di.GetFiles()
            .Where(f => IsValidFileType(f.Name))
            .ToArray();
        if (previewFiles != null && previewFiles.Length > 0)
        {
            pathToPreview = previewFiles[0].FullName;
            havePreview = true;
        }
        else
        {
            havePreview = false;
        }
        
        ini = INIFile.Read(pathToConfig).ToINIUnity();
        // Each chained assignment sets both the field and its label from the General section of
        // the config.
        transform.Find("WorkshopUploadInfo/TextNameValue").GetComponent<Text>().text =
            packageName = ini.GetString("package_name", "General");
        transform.Find("WorkshopUploadInfo/TextDescValue").GetComponent<Text>().text =
            packageDesc = ini.GetString("package_desc", "General");
        transform.Find("WorkshopUploadInfo/TextUploadTypeValue").GetComponent<Text>().text =
            uploadType = ini.GetString("upload_type", "General");
        transform.Find("WorkshopUploadInfo/TextVisibilityValue").GetComponent<Text>().text =
            packageVisibility = ini.GetString("package_visibility", "General");
        transform.Find("WorkshopUploadInfo/TextTagValue").GetComponent<Text>().text =
            packageTag = ini.GetString("package_tag", "General");
        packageID = ini.GetString("package_id", "General");
    }

    private bool IsValidFileType(string fileName)
    {
        List<string> validExtension = new List<string>() {".png", ".jpg", ".gif"};
        // Path.GetExtension keeps the dot and the original case, so an upper-case extension such
        // as .PNG does not match.
        return fileName.Contains("upload_preview") && validExtension.Contains(Path.GetExtension(fileName));
    }

    public void StartUpload()
    {
        if (!CanUpload())
            return;
        TextProgressValue.text = "Uploading...";
        List<string> tags = new List<string>
        {
            packageTag
        };
        ERemoteStoragePublishedFileVisibility visibility;
        // Any value other than Private or Public, including an empty one, gives friends-only
        // visibility.
        if (packageVisibility == "Private")
        {
            visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
        }
        else if (packageVisibility == "Public")
        {
            visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
        }
        else
        {
            visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityFriendsOnly;
        }

        // The bundled sample folders are refused here, after the status text has already been set
        // to uploading.
        if (fileName == "SampleUpload" || fileName == "SampleUploadMap")
        {
            TextProgressValue.text = "Upload error. This is sample file.";
            return;
        }

        Debug.Log("Start upload:\nPackageName:" + packageName + "\nPackageDesc:" + packageDesc + "\nTags:" + tags[0] +
                  "\nDirectory:" + directory + string.Empty + fileName + "\nPreview:" + pathToPreview + "\nVisiblity:" +
                  visibility);
        var item = steamWorkshopScript.CreateWorkshopItem(packageName, packageDesc, tags, directory + string.Empty + fileName, havePreview ? pathToPreview: null, visibility);
        Debug.Log("Create workshop item:" + item);
        // A new item is created when the type is New or no ID is stored. Otherwise package_id must
        // parse as an unsigned 64-bit number for the update.
        if (uploadType == "New" || string.IsNullOrEmpty(packageID))
        {
            Debug.Log("Upload new content to workshop");
            steamWorkshopScript.AddWorkshopItem(item, EWorkshopFileType.k_EWorkshopFileTypeFirst);
        }
        else
        {
            Debug.Log("Upload update content to workshop");
            item.FileId = new PublishedFileId_t(Convert.ToUInt64(packageID));
            UGCUpdateHandle_t updateHandle;
            steamWorkshopScript.UpdateItem(item, out updateHandle, false);
        }
        // Polling starts for both the new-item and update paths.
        StartCoroutine(WaitForUpoload());
    }

    private IEnumerator WaitForUpoload()
    {
        while (!steamWorkshopScript.UploadComplete)
        {
            Vector2 progress = steamWorkshopScript.GetUploadProgress();
            // A zero vector is not shown, so the status keeps its earlier text until real progress
            // numbers arrive.
            if (progress != Vector2.zero)
                TextProgressValue.text = "Progress:" + progress.x + "/" + progress.y;
            yield return new WaitForSeconds(0.1f);
        }

        if (steamWorkshopScript.UploadError)
        {
            TextProgressValue.text = "Upload error.";
        }
        else
        {
            // Only a first upload writes back. The rewritten config makes the next StartUpload
            // take the update path with the stored ID.
            if (uploadType == "New" || string.IsNullOrEmpty(packageID))
            {
                uploadType = "Update";
                packageID = steamWorkshopScript.LastItemID.ToString();
                ini.Change("upload_type", uploadType, "General");
                ini.Change("package_id", packageID, "General");
                INIFile.Write(pathToConfig, ini.ToINIContent());
            }

            TextProgressValue.text = "Upload complete.";
        }
    }

    public bool CanUpload()
    {
        // Returns true unconditionally, so the guard in StartUpload never stops an upload.
        return true;
    }
}

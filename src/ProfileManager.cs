/*
 * Tracks which numbered profile is active and reads and writes that profile's small files under
 * persistentDataPath/profileN. The active index is stored in PlayerPrefs under "selectedProfile"
 * and cached in selectedProfile. Most per-profile methods use that cached field, while the menu
 * delete, recover and backup-exists methods use createProfileFor instead. Deleting a save removes
 * a fixed list of game-state files, and deleting a profile first clears the save and then the
 * name, tutorial and difficulty files. BackupSave copies a profile folder into a backup folder in
 * the parent of persistentDataPath, and TryRecoverSave copies such a backup back.
 */
using System;
using System.IO;
using UnityEngine;

public class ProfileManager : MonoBehaviour
{
    /// <summary>
    /// Fills selectedProfile on wake; the getters that read the field directly, such as
    /// GetSelectedProfileName, depend on this or another refresh having run.
    /// </summary>
    public void Awake()
    {
        Load();
    }

    public void Load()
    {
        // Falls back to profile 0 when the key has never been saved.
        selectedProfile = PlayerPrefs.GetInt("selectedProfile", 0);
    }

    /// <summary>
    /// Persists only the index into PlayerPrefs; nothing under the profile folders is written here.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetInt("selectedProfile", selectedProfile);
    }

    /// <summary>
    /// Re-reads PlayerPrefs instead of trusting the cached field, and refreshes the field as a side
    /// effect, so later field-based calls see the same index.
    /// </summary>
    public int GetSelectedProfile()
    {
        selectedProfile = PlayerPrefs.GetInt("selectedProfile", 0);
        return selectedProfile;
    }

    /// <summary>
    /// True only when both the folder and its name.txt exist; with index 2 it checks
    /// persistentDataPath/profile2/name.txt.
    /// </summary>
    public bool ProfileHaveName()
    {
        var profile = GetSelectedProfile();

        if (!Directory.Exists(Application.persistentDataPath + "/profile" + profile))
            return false;

        return File.Exists(Application.persistentDataPath + "/profile" + profile + "/name.txt");
    }

    /// <summary>
    /// Uses the cached selectedProfile, not PlayerPrefs, and returns the file's whole content
    /// unchanged, or an empty string when name.txt is absent.
    /// </summary>
    public string GetSelectedProfileName()
    {
        if (File.Exists(Application.persistentDataPath + "/profile" + selectedProfile + "/name.txt"))
        {
            var SelectedProfileNameFile =
                new StreamReader(Application.persistentDataPath + "/profile" + selectedProfile + "/name.txt");
            var profileList = SelectedProfileNameFile.ReadToEnd();
            SelectedProfileNameFile.Close();

            return profileList;
        }

        return string.Empty;
    }

    /// <summary>
    /// The file holds the integer value of a DifficultyLevel as written by
    /// SetDifficultyForCurrentProfile; it is parsed with Convert.ToInt32 and then turned into
    /// display text by DifficultyHelper.
    /// </summary>
    public string GetSelectedProfileDifficulty()
    {
        if (File.Exists(Application.persistentDataPath + "/profile" + selectedProfile + "/difficulty.txt"))
        {
            var SelectedProfileNameFile =
                new StreamReader(Application.persistentDataPath + "/profile" + selectedProfile + "/difficulty.txt");
            var profileList = SelectedProfileNameFile.ReadToEnd();
            SelectedProfileNameFile.Close();
            // Text that is not an integer, such as "abc", makes Convert.ToInt32 throw, and the
            // catch then returns the label for Normal instead.
            try
            {
                var res = Singleton<DifficultyHelper>.Instance.DifficultyLevelToString((DifficultyLevel)Convert.ToInt32(profileList));
                return res;
            }
            catch
            {
                return Singleton<DifficultyHelper>.Instance.DifficultyLevelToString(DifficultyLevel.Normal);
            }
        }

        // A missing difficulty file is treated as Normal as well.
        return Singleton<DifficultyHelper>.Instance.DifficultyLevelToString(DifficultyLevel.Normal);
    }

    /// <summary>
    /// Same read as GetSelectedProfileName but for an explicit index, so a menu can list every slot
    /// without changing the selection.
    /// </summary>
    public string GetProfileName(int index)
    {
        if (File.Exists(Application.persistentDataPath + "/profile" + index + "/name.txt"))
        {
            var SelectedProfileNameFile = new StreamReader(Application.persistentDataPath + "/profile" + index + "/name.txt");
            var profileList = SelectedProfileNameFile.ReadToEnd();
            SelectedProfileNameFile.Close();

            return profileList;
        }
        
        return string.Empty;
    }

    /// <summary>
    /// Returns whatever string SetSaveDateForCurrentProfile stored; the presence of this file is
    /// also what SaveExists tests.
    /// </summary>
    public string GetSelectedProfileLastSave()
    {
        if (File.Exists(Application.persistentDataPath + "/profile" + selectedProfile + "/lastSave.txt"))
        {
            var SelectedProfileNameFile =
                new StreamReader(Application.persistentDataPath + "/profile" + selectedProfile + "/lastSave.txt");
            var profileList = SelectedProfileNameFile.ReadToEnd();
            SelectedProfileNameFile.Close();

            return profileList;
        }

        return string.Empty;
    }

    /// <summary>
    /// Also stores the name in selectedProfileName, creates the profile folder when needed, and
    /// overwrites name.txt because append is false.
    /// </summary>
    public void SetNameForCurrentProfile(string newProfileName)
    {
        selectedProfileName = newProfileName;

        if (!Directory.Exists(Application.persistentDataPath + "/profile" + selectedProfile))
            Directory.CreateDirectory(Application.persistentDataPath + "/profile" + selectedProfile);

        var SelectedProfileNameFile =
            new StreamWriter(Application.persistentDataPath + "/profile" + selectedProfile + "/name.txt", false);
        SelectedProfileNameFile.Write(selectedProfileName);
        SelectedProfileNameFile.Close();
    }
    /// <summary>
    /// Writes the enum as its integer text, so a level with value 1 is stored as "1", which matches
    /// the Convert.ToInt32 parse in GetSelectedProfileDifficulty.
    /// </summary>
    public void SetDifficultyForCurrentProfile(DifficultyLevel newLevel)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/profile" + selectedProfile))
            Directory.CreateDirectory(Application.persistentDataPath + "/profile" + selectedProfile);

        var SelectedProfileNameFile =
            new StreamWriter(Application.persistentDataPath + "/profile" + selectedProfile + "/difficulty.txt", false);
        SelectedProfileNameFile.Write(((int)newLevel).ToString());
        SelectedProfileNameFile.Close();
    }

    /// <summary>
    /// Writes name.txt for any index, yet still overwrites selectedProfileName with the new name
    /// even when index is not the selected profile.
    /// </summary>
    public void SetNameForProfile(string newProfileName, int index)
    {
        selectedProfileName = newProfileName;

        if (!Directory.Exists(Application.persistentDataPath + "/profile" + index))
            Directory.CreateDirectory(Application.persistentDataPath + "/profile" + index);

        var SelectedProfileNameFile =
            new StreamWriter(Application.persistentDataPath + "/profile" + index + "/name.txt", false);
        SelectedProfileNameFile.Write(selectedProfileName);
        SelectedProfileNameFile.Close();
    }

    /// <summary>
    /// The date string is stored as given; creating this file is what makes SaveExists report a
    /// save.
    /// </summary>
    public void SetSaveDateForCurrentProfile(string date)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/profile" + selectedProfile))
            Directory.CreateDirectory(Application.persistentDataPath + "/profile" + selectedProfile);

        var SelectedProfileNameFile =
            new StreamWriter(Application.persistentDataPath + "/profile" + selectedProfile + "/lastSave.txt", false);
        SelectedProfileNameFile.Write(date);
        SelectedProfileNameFile.Close();
    }

    /// <summary>
    /// Removes the selected profile's game-state files but keeps name.txt and difficulty.txt, so
    /// the profile itself remains; tutorial.dat is removed only when deleteTutorial is true.
    /// Without a profile folder it just logs and returns.
    /// </summary>
    public void DeleteSave(bool deleteTutorial = false)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/profile" + selectedProfile))
        {
            Debug.Log("Nie ma takiego profilu");
            return;
        }

        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/carlifter0.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/carlifter1.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/carlifter2.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/#CarLoader5.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/#CarLoader4.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/#CarLoader3.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/#CarLoader2.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/#CarLoader1.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/carloaderdata.dat");

        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/GlobalData.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/groupInventory.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/inventory.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/JobData.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/jukebox.fm");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/machines.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/unlockedPositions.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/upgrades.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/warehouse.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/garageLook.dat");
        // Removing lastSave.txt makes SaveExists return false afterwards.
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/lastSave.txt");

        if (deleteTutorial)
            Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/tutorial.dat");

        // Parking slot files are probed for indices 0 through 179 only; a file with a higher index
        // stays on disk.
        for (var i = 0; i < 180; i++)
        {
            if (File.Exists(Application.persistentDataPath + "/profile" + selectedProfile + "/#ParkingLvl1CarLoader" + i + ".dat"))
            {
                Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/#ParkingLvl1CarLoader" + i + ".dat");
            }
        }
    }

    /// <summary>
    /// Runs DeleteSave with deleteTutorial false first, then removes the name, tutorial and
    /// difficulty files; the profileN folder itself is not deleted.
    /// </summary>
    public void DeleteProfile()
    {
        DeleteSave();

        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/name.txt");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/tutorial.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + selectedProfile + "/difficulty.txt");
    }

    /// <summary>
    /// Mirrors DeleteSave for the index in createProfileFor rather than selectedProfile, so a menu
    /// can clear a slot other than the active one; it never touches tutorial.dat and returns
    /// silently when the folder is missing.
    /// </summary>
    public void DeleteSelectedInMenuProfileSave()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/profile" + createProfileFor))
            return;

        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/carlifter0.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/carlifter1.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/carlifter2.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/#CarLoader5.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/#CarLoader4.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/#CarLoader3.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/#CarLoader2.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/#CarLoader1.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/carloaderdata.dat");

        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/GlobalData.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/groupInventory.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/inventory.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/JobData.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/jukebox.fm");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/machines.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/unlockedPositions.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/upgrades.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/warehouse.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/garageLook.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/lastSave.txt");

        for (var i = 0; i < 180; i++)
        {
            if (File.Exists(Application.persistentDataPath + "/profile" + createProfileFor + "/#ParkingLvl1CarLoader" + i + ".dat")) 
            {
                Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/#ParkingLvl1CarLoader" + i + ".dat");
            }
        }
    }

    /// <summary>
    /// Clears the save of createProfileFor, then its name, tutorial and difficulty files, leaving
    /// the folder in place.
    /// </summary>
    public void DeleteSelectedInMenuProfile()
    {
        Debug.Log("!!!DELETE PROFILE " + createProfileFor);

        DeleteSelectedInMenuProfileSave();
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/name.txt");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/tutorial.dat");
        Helper.DeleteFileIfExists(Application.persistentDataPath + "/profile" + createProfileFor + "/difficulty.txt");
    }

    /// <summary>
    /// Goes through GetSelectedProfile, so the result follows PlayerPrefs even when the cached
    /// field is stale.
    /// </summary>
    public bool SaveExists()
    {
        return File.Exists(Application.persistentDataPath + "/profile" + GetSelectedProfile() + "/lastSave.txt");
    }

    /// <summary>
    /// Restores the createProfileFor folder from the backup that BackupSave writes, which matches
    /// only when that index equals the selected profile at backup time. RecoverBackupIsRuning
    /// guards against re-entry: a second call during a run only logs, and every exit path resets
    /// the flag.
    /// </summary>
    public void TryRecoverSave()
    {
        if (RecoverBackupIsRuning)
        {
            Debug.Log(RecoverBackupIsRuning);
            return;
        }
        
        RecoverBackupIsRuning = true;
        
        try
        {
            // saveDir is the live folder, saveBackupDir is a profileNbackup folder inside
            // persistentDataPath that is removed if present, and saveBackupStorage is the backup
            // location in the parent of persistentDataPath.
            var saveDir	 = Application.persistentDataPath + "/profile" + createProfileFor+ "/";
            var saveBackupDir	  = Application.persistentDataPath + "/profile" + createProfileFor + "backup/";
            var saveBackupStorage = Application.persistentDataPath + "/../Car Mechanic Simulator 2018 Backup/profile" + createProfileFor + "backup/";
            
            if (!Directory.Exists(saveDir))
                Directory.CreateDirectory(saveDir);

            if (!Directory.Exists(saveBackupStorage))
                Directory.CreateDirectory(saveBackupStorage);
            
            if (Directory.Exists(saveBackupDir))
                Directory.Delete(saveBackupDir, true);
            
            
            var sourceDir = new DirectoryInfo(saveDir);
            var fileArray = sourceDir.GetFiles("*.*");

            var sourceBackupDir = new DirectoryInfo(saveBackupStorage);
            var fileBackupArray = sourceBackupDir.GetFiles("*.*");
            
            // With no backup files the live save is left untouched and an error is logged, so the
            // delete-and-copy steps below run only when there is something to restore.
            if (fileBackupArray == null || fileBackupArray.Length == 0)
            {
                RecoverBackupIsRuning = false;
                Debug.LogError("RECOVER BACKUP ERROR"); 
                return;
            }

            //Delete
            foreach (FileInfo file in fileArray)
                file.Delete();
            
            //Copy
            foreach (FileInfo file in fileBackupArray)
                file.CopyTo(saveDir + file.Name, true);

            // Lets the main menu, if one is in the scene, refresh what it shows from the restored
            // files.
            var mm = FindObjectOfType<MainMenuManager>();
            if (mm)
                mm.UpdatePlayerData();
        }
        catch (Exception ex)
        {
            // Any IO failure, such as a locked file, lands here; files already deleted or copied
            // before the failure stay as they are.
            RecoverBackupIsRuning = false;
            Debug.LogError("RECOVER BACKUP ERROR/n" + ex.Message); 
            return;
        }
        
        RecoverBackupIsRuning = false;
    }
    
    /// <summary>
    /// Copies the selected profile's top-level files, with the index taken from GetSelectedProfile,
    /// into the backup folder read by TryRecoverSave and BackupExsist; subfolders are skipped
    /// because GetFiles lists only the top level.
    /// </summary>
    public void BackupSave()
    {
        try
        {
            Debug.LogWarning("Start backup save files");
            
            var saveDir	 = Application.persistentDataPath + "/profile" + GetSelectedProfile() + "/";
            var saveBackup	 = Application.persistentDataPath + "/../Car Mechanic Simulator 2018 Backup/profile" + GetSelectedProfile() + "backup/";

            if (!Directory.Exists(saveDir))
                Directory.CreateDirectory(saveDir);

            if (!Directory.Exists(saveBackup))
                Directory.CreateDirectory(saveBackup);

            var sourceDir = new DirectoryInfo(saveDir);
            var fileArray = sourceDir.GetFiles("*.*");

            var BackupDir = new DirectoryInfo(saveBackup);
            var backupFileArray = BackupDir.GetFiles("*.*");

            //No files in current save
            if (fileArray == null || fileArray.Length == 0)
                return;

            //Clean backup dir
            if (backupFileArray != null && backupFileArray.Length != 0)
            {
                // The old backup is emptied only after the source has been found non-empty, so an
                // empty profile folder never erases an existing backup.
                foreach(FileInfo file in backupFileArray)
                    file.Delete();
            }

            
            // Copies overwrite same-named files in the backup folder.
            foreach(FileInfo file in fileArray)
                file.CopyTo(saveBackup + file.Name, true);

            Debug.LogWarning("Complete backup");
        }
        catch (Exception ex)
        {
            Debug.LogError("BACKUP ERROR/n" + ex.Message); 
        }
    }
    
    /// <summary>
    /// Checks the backup for createProfileFor, the index TryRecoverSave restores; a folder that
    /// exists but has no top-level files counts as no backup.
    /// </summary>
    public bool BackupExsist()
    {
        var saveBackup	 = Application.persistentDataPath + "/../Car Mechanic Simulator 2018 Backup/profile" + createProfileFor + "backup/";

        if (!Directory.Exists(saveBackup))
            return false;
        
        var BackupDir = new DirectoryInfo(saveBackup);
        var backupFileArray = BackupDir.GetFiles("*.*");

        if (backupFileArray != null && backupFileArray.Length > 0)
            return true;

        return false;
    }

    /// <summary>
    /// True only while TryRecoverSave is running; it is hidden in the Inspector but public, so
    /// other scripts can read it.
    /// </summary>
    [HideInInspector]
    public bool RecoverBackupIsRuning = false;

    /// <summary>
    /// Cached copy of the PlayerPrefs index, refreshed by Load and GetSelectedProfile and written
    /// back only by Save.
    /// </summary>
    public int selectedProfile;
    /// <summary>
    /// Slot a menu is acting on; the menu delete, recover and backup-exists methods use it instead
    /// of selectedProfile.
    /// </summary>
    public int createProfileFor;
    /// <summary>
    /// Holds the last name passed to either name setter; the getters read name.txt instead of this
    /// field.
    /// </summary>
    public string selectedProfileName = string.Empty;

    #region Singleton

    /// <summary>
    /// Filled lazily by Get and may stay null until a ProfileManager exists in the scene.
    /// </summary>
    private static ProfileManager m_instance = null;

    /// <summary>
    /// Finds the instance with FindObjectOfType on first use and caches it; if none is loaded it
    /// returns null and searches again on the next call.
    /// </summary>
    public static ProfileManager Get()
    {
        // Attach instance
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<ProfileManager>();
        }

        // Return instance
        return m_instance;
    }

    /// <summary>
    /// Clears the cache only when this object is the cached one, so destroying a second copy leaves
    /// the live reference intact.
    /// </summary>
    public void OnDestroy()
    {
        // Detach instance
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    #endregion
}

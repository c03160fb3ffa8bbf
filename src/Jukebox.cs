/*
 * Plays audio files from the current station through the attached AudioSource and keeps a single
 * instance reachable through Get. Load is a coroutine: it reads the file at prepareSound with WWW,
 * assigns the clip, seeks to the saved time and calls PlaySong. PlaySong then uses Invoke to
 * schedule NextSong for when the clip ends, and NextSong moves to the next index and starts Load
 * again. ChangeStation, TurnOffOrOn and LoadData all change the shared fields currentStation,
 * prepareSound, time and isEnable, and Save writes those fields to the selected profile.
 * CancelInvoke clears any pending NextSong and ShowPopup calls whenever playback state changes.
 */
using UnityEngine;
using u = UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

public class Jukebox : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake and returned by Get; OnDestroy clears it only while it still
	/// points at this instance.
	/// </summary>
	private static Jukebox m_instance = null;

	private int currentStation;
	
	private Stations[] allStations;
	private AudioSource audioSource;

	public enum allStationsNames
	{
		Music0,
		Music1,
		Music2,
		Music3,
		Music4,
		Music5,
		Music6,
		Music7,
		User
	}

    [SerializeField]
    public bool IsPrepare;

    [SerializeField]
    public RadioMenu radioMenu;

	private allStationsNames nameOfStation;
    
	void Awake()
	{
		m_instance = this;
		
        Prepare();
        
        audioSource = GetComponent<AudioSource>();
	}

    private string path;
    private int prepareSound;
    private int currentSound;
    private bool isEnable;
    private AudioClip clip;
    private float time;
    private float tempVolume;
    public bool showPopup = false;
    
    public void PrepareDefaultJukebox()
    {
        prepareSound = 0;
        isEnable = true;
        time = 0;
        currentSound = 0;
    }
    
	private void Prepare()
	{
		// Builds ten station entries, each named by casting its index to allStationsNames.
		allStations = new Stations[10];

        for (int i = 0; i < 10;i++)
		{
            nameOfStation = (allStationsNames)i;
            allStations[i] = new Stations();              
            allStations[i].PreaparePaths();
			allStations[i].stName = nameOfStation.ToString();
		}

		allStations[currentStation].PreaparePaths();
		
		IsPrepare = true;
	}
	
	public void TurnOffOrOn()
	{
		isEnable = !isEnable;

		if(!isEnable)
		{
			PauseSong();
		}

		if(isEnable)
		{
            PlaySong();
		}
	}

    private bool isLoaded = false;
    private WWW www;

	public System.Collections.IEnumerator Load()
	{
        // When the current station has no files, this returns and the current clip stays
        // untouched.
        if (allStations[currentStation].soundFiles.Length <= 0)
		{
			yield break;
		}

        if (!IsPrepare)
        {
            Prepare();        
        }

        // The previous clip is destroyed so its audio data is released; because the source's clip
        // is now null, the condition below holds on every pass.
        Destroy(audioSource.clip);
        audioSource.clip = null;
        clip = null;
        www = null;

        if (audioSource.clip == null || prepareSound != currentSound)
		{
			currentSound = prepareSound;
            path = allStations[currentStation].soundFiles[prepareSound].FullName;
            
            try
            {
                www = new WWW("file://" + path);
            }
            catch (Exception) {}

            // Polls once per frame until the file read finishes.
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            
			clip = www.GetAudioClip(false, true);
            
            // When the clip fails to load, playback is turned off and isLoaded stays false, so
            // PlaySong below returns without playing.
            if(!clip)
			{
				isEnable = false;
			}
            
            if (clip)
			{
				clip.name = Path.GetFileNameWithoutExtension(path);
                audioSource.clip = clip;
				isLoaded = true;
			}
			else
			{
				isLoaded = false;
			}
			
			// A zero-length clip is dropped and pending timers are cancelled, so no NextSong is
			// scheduled for it.
			if(audioSource.clip && audioSource.clip.length <= 0)
			{
				audioSource.clip = null;
				clip = null;

				CancelInvoke();

				yield break;
			}
			
			// A saved position past the end restarts the track; for example, time 300 on a 180 s
			// clip becomes 0.
			if(clip && clip.length < time)
			{
				time = 0;
			}
            
			audioSource.time = time;
			
			PlaySong();
			
			audioSource.time = time;

            radioMenu.UpdateText();
        }
	}


    private void ShowPopup()
    {
        UIManager.Get().ShowPopup(Localization.Instance.Get("Radio_" + allStations[currentStation].stName.ToString()), audioSource.clip.name, PopupType.Normal);
    }

	/// <summary>
	/// Plays only when a clip is loaded and playback is on, and shows the station popup four
	/// seconds later; a loaded clip with playback off is paused instead.
	/// </summary>
	private void PlaySong()
	{   
        if (isLoaded && isEnable)
        {
            audioSource.Play();
            Invoke("ShowPopup", 4);
        }
        else if (isLoaded && !isEnable)
        {
            PauseSong();
        }
        else
        {
            return;
        }

        // NextSong is timed for the rest of the clip, so a 180 s clip resumed at 60 s advances
        // after 120 s.
        float pos = audioSource.clip.length - time;

        Invoke("NextSong", pos);
    }

    private void PauseSong()
    {
		// Cancelling first drops the pending NextSong and popup; the stored position lets the next
		// PlaySong resume from here and schedule only the remaining length.
		CancelInvoke();
        time = audioSource.time;
		
		audioSource.Pause();
	}

    public void NextSong()
    {
		CancelInvoke();

		// The stat is counted on every call, including when playback is off.
		AchievementSystem.Get().IncrementStat(39, 1);
		
        if (!isEnable)
        {
			return;
		}
        
        if (audioSource.isPlaying)
        {
			audioSource.Stop();
		}

        prepareSound = currentSound + 1;

        // Wraps to the first song after the last one: with countSongs 5 and currentSound 4,
        // prepareSound becomes 0.
        if (currentSound >= allStations[currentStation].countSongs - 1)
        {
            prepareSound = 0;
        }
        
        time = 0;
        
        StartCoroutine(Load());
    }

    public void ChangeStation(int index)
    {
        allStations[index].PreaparePaths();
		
		// Stations whose exist flag is false are ignored, and so is picking the station already
		// selected.
		if(!allStations[index].exist)
		{
			return;
		}
		
        if (allStations[currentStation] != allStations[index])
        {
            time = 0;
            
            CancelInvoke();

			// Before switching, the old station is cleared and the song indices, position and clip
			// are reset; playback is then forced on.
			allStations[currentStation].ClearStation();

            currentStation = index;
            currentSound = 0;
            prepareSound = 0;
            audioSource.clip = null;

            allStations[currentStation].PreaparePaths();
        }
		else
		{
			return;
		}

        if (!isEnable)
        {
            isEnable = true;
        }

        StartCoroutine(Load());
    }

    public void Save()
    {
        NewJukeboxData newData = new NewJukeboxData();
        
        newData.time = audioSource.time;
        // prepareSound is saved because Load copies it into currentSound; the live playback
        // position is saved rather than the cached time.
        newData.currentSongNumber = prepareSound;
        newData.isEnable = isEnable;
        newData.currentMusicStation = currentStation;

        newData.Save(ProfileManager.Get().GetSelectedProfile());
    }

    public void LoadData()
    {
        NewJukeboxData loadedData = new NewJukeboxData();
        
        loadedData = loadedData.Load(ProfileManager.Get().GetSelectedProfile());
        
        prepareSound = loadedData.currentSongNumber;
        isEnable = loadedData.isEnable;
        currentStation = loadedData.currentMusicStation;
        time = loadedData.time;

        Volume (GameSettings.audio_volumeMusic);

        // Prepare rebuilds all stations after the saved station index is restored; a song index
        // past that station's file count is reset to 0.
        Prepare();
        
        if(prepareSound >= allStations[currentStation].soundFiles.Length && allStations[currentStation].soundFiles.Length > 0)
        {
            prepareSound = 0;
        }
        
        StartCoroutine(Load());
    }
    
    private void findStation()
    {
        // Selects the lowest-indexed station that has at least one file, and leaves currentStation
        // unchanged if none has any.
        for (int index = 0; index < 10; index++)
        {
            allStations[index].PreaparePaths();
			
            if (allStations[index].soundFiles.Length > 0)
            {
                currentStation = index;
				
                return;
            }
        }
    }
        
    public string GetAudioName()
    {
        // Returns an empty string when there is no AudioSource or no clip.
        return audioSource && audioSource.clip ? audioSource.clip.name : string.Empty;
    }

    private void Volume(float v)
    {
        audioSource.volume = v;
    }
    
	public static Jukebox Get()
	{
		return m_instance;
	}
	
	private void OnDestroy()
	{
		if(m_instance == this)
		{
			m_instance = null;
		}
	}
}

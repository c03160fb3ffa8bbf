/*
 * Holds process-wide settings as mutable static fields and applies graphics presets to Unity's
 * QualitySettings. Callers set gfx_quality and then call LoadAndSaveGfxSettings. Presets 0 to 3
 * overwrite the individual gfx fields with fixed values. Preset 4 reads them back from PlayerPrefs
 * unless onlySave is true. Whatever the preset, the resulting values are then written to
 * PlayerPrefs and pushed into shadow distance, shadow cascades and texture mip limit. BuildVersion
 * reads a text resource on first access and caches it, and Delta scales frame time to a 60 fps
 * baseline.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Game settings which not affect gameplay
/// </summary>
public static class GameSettings
{
    /// <summary>
    /// Backing field for BuildVersion, where an empty string means the resource has not been read
    /// yet.
    /// </summary>
    public static string m_buildVersion = string.Empty;
    public static string BuildVersion
    {
        get
        {
            // Because emptiness is the "not loaded" marker, setting BuildVersion to an empty
            // string makes the next read load the resource again.
            if (string.IsNullOrEmpty(m_buildVersion))
            {
                // Reads the TextAsset at Resources/Data/BuildVersion. The asset must exist, since
                // Resources.Load returns null for a missing asset and reading .text would then
                // throw.
                m_buildVersion = Resources.Load<TextAsset>("Data/BuildVersion").text;
            }
            return m_buildVersion;
        }
        set
        {
            m_buildVersion = value;
        }
    }
    #region GFX
    /// <summary>
    /// Preset index: 0 to 3 are fixed presets with 0 the richest, and 4 means custom values stored
    /// in PlayerPrefs. Any other value leaves the gfx fields unchanged.
    /// </summary>
    public static int gfx_quality = 2;
    /// <summary>
    /// Passed unchanged as QualitySettings.masterTextureLimit, so 0 is full-resolution textures and
    /// each step drops one mip level.
    /// </summary>
    public static int gfx_textureSize = 2;
    public static int gfx_screenResX = 1024;
    public static int gfx_screenResY = 768;
    public static bool gfx_fullScreen = true;
    public static bool gfx_aa = true;
    public static bool gfx_ssr = true;
    public static bool gfx_ssao = true;
    public static bool gfx_bloom = true;
    public static bool gfx_motion = true;
    public static bool gfx_vsync = true;
    public static bool gfx_noVideo = false;
    public static bool gfx_sharpness = true; //Ostrość Obrazu
    /// <summary>
    /// An index from 0 to 3 into the distance table in LoadAndSaveGfxSettings, not a distance. Any
    /// other value makes that table lookup throw.
    /// </summary>
    public static int gfx_shadowDistance = 0;
    public static int gfx_detailLevel = 0; //Poziom szczegółowości
    public static bool gfx_lqCarShadows = false;
    #endregion
    #region Audio
    public static float audio_volume = 1.0f;
    public static float audio_volumeMusic = 0.1f;
    public static bool audio_ambient = true;
    #endregion
    #region Input
    public static float input_mouseSens = 1.0f;
    public static float steeringCarSensitivity = 1.0f;
    public static bool input_invert = false;
    public static bool input_mouseAcc = true;
    public static bool input_zoom = true;
    #endregion    
    #region EasterEggs
    public static bool zoomOnParts = true;
    public static bool ConsoleMode = false;
    #endregion
    #region Mechanics
    public static bool MetricUnits = true;
    public static bool UnrealisticWheelsSizes = false;
    public static bool TravelHaveCost = true; //Podróże są płatne
    public static bool CanHighlight = true; //Podświtlanie części
    public static bool CanGenerateOrders = true; //Pojawiają się zamówienia nie będące misjami
    public static bool CanShowPopups = true;
    public static bool UnlimitedBarns = false;
    public static bool UnlimitedMoney = false;
    public static int MaxCarsAmountInGarage = 5;
    #endregion
    #region input MouseLook
    public static UnityEngine.Vector2 input_MouseLookSensitivity = new UnityEngine.Vector2(3f, 3f);
    public static int input_MouseLookSmoothSteps = 10;
    public static float input_MouseLookSmoothWeight = 0.5f;
    public static float input_MouseLookAccelerationThreshold = 4.5f;
    public static bool input_MouseLookInvert = false;
    public static bool input_MouseCursorForced = false;
    public static bool input_MouseCursorBlocksMouseLook = true;
    #endregion  

    #region input FPS MouseLook
    public static UnityEngine.Vector2 inputFPS_MouseLookSensitivity = new UnityEngine.Vector2(5f, 5f);
    public static int inputFPS_MouseLookSmoothSteps = 10;
    public static float inputFPS_MouseLookSmoothWeight = 0.5f;
    public static float inputFPS_MouseLookAccelerationThreshold = 0.5f;
    public static bool inputFPS_MouseLookInvert = false;
    public static bool inputFPS_MouseCursorForced = false;
    public static bool inputFPS_MouseCursorBlocksMouseLook = true;
    #endregion  

    #region input KeyboardLook
    public static UnityEngine.Vector2 input_KeyboardLookSensitivity = new UnityEngine.Vector2(5f, 5f);
    public static int input_KeyboardLookSmoothSteps = 10;
    public static float input_KeyboardLookSmoothWeight = 0.5f;
    public static float input_KeyboardLookAccelerationThreshold = 0.4f;
    public static bool input_KeyboardLookInvert = false;
    public static bool input_KeyboardCursorForced = false;
    public static bool input_KeyboardCursorBlocksMouseLook = true;
    #endregion
    #region Jukebox
    public static MusicStation CurrentMusicStation = MusicStation.Music1;
    public static float JukeboxMusicVolume = 0.1f;
    #endregion

    /// <summary>
    /// Frame time expressed in 60 fps frames. At 60 fps deltaTime is about 0.0167, giving 1.0. At
    /// 30 fps it is about 0.0333, giving 2.0.
    /// </summary>
    public static float Delta()
    {
        return (Time.deltaTime * 60f);
    }

    /// <summary>
    /// Resolves gfx_quality into the individual gfx fields, persists them and applies the shadow
    /// and texture settings. onlySave only changes the custom preset 4, where true keeps the
    /// current fields instead of reloading them. The method always returns true.
    /// </summary>
    public static bool LoadAndSaveGfxSettings(bool onlySave)
    {
        //Load all params
        if (gfx_quality == 0)
        {
            gfx_quality = 0;
            gfx_aa = true;
            gfx_bloom = true;
            gfx_ssr = true;
            gfx_motion = true;
            gfx_ssao = true;
            gfx_textureSize = 0;
            gfx_shadowDistance = 0;
            gfx_detailLevel = 0;
            gfx_sharpness = true;
            gfx_lqCarShadows = false;

            // Only preset 0 also switches Unity's quality level, to index 0 with expensive changes
            // applied. The other presets leave the current level as it is.
            QualitySettings.SetQualityLevel(0, true);
        }

        else if (gfx_quality == 1)
        {
            gfx_quality = 1;
            gfx_aa = true;
            gfx_bloom = true;
            gfx_ssr = true;
            gfx_motion = true;
            gfx_ssao = true;
            gfx_textureSize = 1;
            gfx_shadowDistance = 1;
            gfx_detailLevel = 1;
            gfx_sharpness = true;
            gfx_lqCarShadows = false;
        }
        else if (gfx_quality == 2)
        {
            gfx_quality = 2;
            gfx_aa = true;
            gfx_bloom = true;
            gfx_ssr = false;
            gfx_motion = false;
            gfx_ssao = false;
            gfx_textureSize = 2;
            gfx_shadowDistance = 2;
            gfx_detailLevel = 2;
            gfx_sharpness = false;
            gfx_lqCarShadows = true;
        }
        else if (gfx_quality == 3)
        {
            gfx_quality = 3;
            gfx_aa = false;
            gfx_bloom = false;
            gfx_ssr = false;
            gfx_motion = false;
            gfx_ssao = false;
            gfx_textureSize = 3;
            gfx_shadowDistance = 3;
            gfx_detailLevel = 3;
            gfx_sharpness = false;
            gfx_lqCarShadows = true;
        }
        else if (gfx_quality == 4)
        {
            // With onlySave false, each field falls back to the given default when no key was
            // stored yet.
            if (!onlySave)
            {
                gfx_quality = 4;
                gfx_aa = PlayerPrefsX.GetBool("_aa", true);
                gfx_bloom = PlayerPrefsX.GetBool("_bloom", true);
                gfx_ssr = PlayerPrefsX.GetBool("_ssr", true);
                gfx_motion = PlayerPrefsX.GetBool("_motion", true);
                gfx_ssao = PlayerPrefsX.GetBool("_ssao", true);
                gfx_textureSize = PlayerPrefs.GetInt("_textureSize", 2);
                // This fallback of 1 is the index within dis below that maps to a distance of 30.
                gfx_shadowDistance = PlayerPrefs.GetInt("_shadowDistance", 1);
                gfx_detailLevel = PlayerPrefs.GetInt("_detailLevel", 0);
                gfx_sharpness = PlayerPrefsX.GetBool("_sharpness", true);
                gfx_lqCarShadows = PlayerPrefsX.GetBool("_lqShadows", false);
            }
        }

        // Runs for every preset, so choosing a fixed preset also overwrites the stored custom
        // values. A later switch to preset 4 therefore starts from the last preset used.
        PlayerPrefs.SetInt("_quality", gfx_quality);
        PlayerPrefsX.SetBool("_aa", gfx_aa);
        PlayerPrefsX.SetBool("_bloom", gfx_bloom);
        PlayerPrefsX.SetBool("_ssr", gfx_ssr);
        PlayerPrefsX.SetBool("_motion", gfx_motion);
        PlayerPrefsX.SetBool("_ssao", gfx_ssao);
        PlayerPrefs.SetInt("_textureSize", gfx_textureSize);
        PlayerPrefs.SetInt("_shadowDistance", gfx_shadowDistance);
        PlayerPrefs.SetInt("_detailLevel", gfx_detailLevel);
        PlayerPrefsX.SetBool("_sharpness", gfx_sharpness);
        PlayerPrefsX.SetBool("_lqShadows", gfx_lqCarShadows);

        // Maps the shadow index to a world distance. For example, preset 2 sets index 2, which
        // gives a distance of 15.
        int[] dis = { 50, 30, 15, 0 };
        QualitySettings.shadowDistance = dis[gfx_shadowDistance];
        QualitySettings.masterTextureLimit = gfx_textureSize;

        // Index 0 (distance 50) uses 4 cascades. Indexes 1 and 2 (30 and 15) use 2 cascades. Index
        // 3, whose distance is 0, disables shadows entirely.
        if (gfx_shadowDistance == 0)
        {
            QualitySettings.shadowCascades = 4;
            QualitySettings.shadows = ShadowQuality.All;
        }
        else if (gfx_shadowDistance == 1)
        {
            QualitySettings.shadowCascades = 2;
            QualitySettings.shadows = ShadowQuality.All;
        }
        else if (gfx_shadowDistance == 2)
        {
            QualitySettings.shadowCascades = 2;
            QualitySettings.shadows = ShadowQuality.All;
        }
        else if (gfx_shadowDistance == 3)
        {
            QualitySettings.shadowCascades = 0;
            QualitySettings.shadows = ShadowQuality.Disable;
        }
        Debug.Log("Shadow distance:" + gfx_shadowDistance + "\nGameSettings.gfx_detailLevel:" + gfx_detailLevel + "\nGameSettings.gfx_quality:" + gfx_quality);
        return true;
    }
}

    /*
     * Playback states: Undefined = 0, Playing = 1, Paused = 2, Idle = 3.
     */
    namespace Steamworks;

    public enum AudioPlayback_Status
    {
        AudioPlayback_Undefined,
        AudioPlayback_Playing,
        AudioPlayback_Paused,
        AudioPlayback_Idle
    }

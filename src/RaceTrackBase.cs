/*
 * Holds the state that race tracks share, and a countdown step that plays a sound and then counts
 * one tick a second later.
 */
using System.Collections;
using UnityEngine;

public class RaceTrackBase : TrackManager
{
    public bool isLoadingRace;
    protected int bibCount = 0;
    protected bool readySetGo = false;
    [HideInInspector]
    public bool IsFinished;

    protected IEnumerator CountingDown()
    {
        SoundManager.Get().PlaySFX("CountingDown");
        yield return new WaitForSeconds(1);
        bibCount++;
    }
}

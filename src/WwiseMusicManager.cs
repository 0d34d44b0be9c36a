using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music: plays a random song (an FMOD event) from the playlist.
/// </summary>
public class WwiseMusicManager : MonoBehaviour
{
    public static WwiseMusicManager Instance { get; private set; }

    public List<string> songEvents = new List<string>();
    public int currentSongIndex = -1;

    public void Awake()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Starts a random song other than the current one. Without skipCurrent a song that is
    /// already playing is left alone.
    /// </summary>
    public void OnPlayNextSongBatNonDiegeticMusic(bool skipCurrent)
    {
        if (songEvents.Count == 0)
        {
            Debug.LogWarning("No songs in the playlist.");
            return;
        }
        if (!skipCurrent && currentSongIndex >= 0)
            return;

        var next = Random.Range(0, songEvents.Count);
        if (songEvents.Count > 1 && next == currentSongIndex)
            next = (next + 1) % songEvents.Count;

        currentSongIndex = next;
        FMODUnity.RuntimeManager.PlayOneShot(songEvents[next]);
        Debug.Log($"Now playing {songEvents[next]}");
    }
}

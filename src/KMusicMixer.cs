/*
 * Plays a requested list of clips in turn, cycling through them without end. RequestMusic folds
 * consecutive equal clips into one entry with a repeat count and starts the first entry. PlayNext
 * moves the head entry to the back, so the queue rotates. Update watches the current music layer
 * and advances once its play count exceeds the entry's repeats, or starts playback when nothing
 * has been played yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KMusicMixer : MonoBehaviour
{
    [Serializable]
    public class QueuedMusic
    {
        public AudioClip musicClip;

        public int repeats = 0;
    }

    public static KMusicMixer Instance;

    [SerializeField]
    List<QueuedMusic> m_musicQueue = new List<QueuedMusic>();   

    QueuedMusic m_lastPlayedMusic = null;

    public void RequestMusic(AudioClip[] musicClips)
    {
        m_musicQueue.Clear();

        QueuedMusic last = null;

        for (int i = 0; i < musicClips.Length; ++i)
        {
            AudioClip clip = musicClips[i];
            // Example: clips A, A, B give entry A with repeats 1 and entry B with repeats 0.
            if (last != null && last.musicClip == clip)
            {
                last.repeats += 1;
            }
            else
            {
                last = new QueuedMusic { musicClip = clip };
                m_musicQueue.Add(last);
            }
        }
        PlayNext();
    }

    void PlayNext()
    {
        if (m_musicQueue.Count > 0)
        {
            QueuedMusic queued = m_musicQueue[0];

            var layer_player = KSoundManager.CurrentMusicLayer;
            // A clip already on the layer keeps playing instead of restarting; with no layer yet
            // (nothing played, or after StopMusic) the clip is started.
            if (!layer_player || layer_player.audio.clip != queued.musicClip)
            {
                KSoundManager.PlayMusic(queued.musicClip, true);
            }
            m_musicQueue.RemoveAt(0);
            m_musicQueue.Add(queued);
            m_lastPlayedMusic = queued;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (m_lastPlayedMusic != null)
        {
            var layer_playing = KSoundManager.CurrentMusicLayer;
            // The queue advances only while the layer still holds this entry's clip; a different
            // clip on the layer stalls it.
            if (layer_playing && layer_playing.audio.clip == m_lastPlayedMusic.musicClip)
            {
                if (layer_playing.numberOfPlays > m_lastPlayedMusic.repeats)
                {
                    PlayNext();
                }
            }
        }
        else
        {
            PlayNext();
        }
    }
}

/*
 * On enable, asks the active KMusicMixer to play its clips.
 */
using UnityEngine;

public class MusicRequest : MonoBehaviour
{

    public AudioClip[] musicClips;

    void OnEnable()
    {
        if (KMusicMixer.Instance)
        {
            KMusicMixer.Instance.RequestMusic(musicClips);
        }
    }
}

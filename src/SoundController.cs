/*
 * Keeps one persistent set of audio sources, addressed by index, that the panels use for clicks
 * and music.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;

    public AudioSource[] audios;
    void Awake()
    {
        // The first instance survives scene loads; any later copy, for example from reloading the
        // scene, destroys itself at once, so instance stays the original.
        if (!instance)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public void PlayMusic(int index, bool isRepeat = false)
    {
        audios[index].Play();
        audios[index].loop = isRepeat;
    }

    public void PauseMusic(int index)
    {
        if (audios[index].isPlaying)
            audios[index].Pause();
    }

    public void StopMusic(int index)
    {
        if (audios[index].isPlaying)
            audios[index].Stop();
    }

    public void SetAudioClip(int index, AudioClip _clip, float _volume = 1)
    {
        audios[index].clip = _clip;
        audios[index].volume = _volume;
    }

}

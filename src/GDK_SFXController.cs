using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music loop and the sound effects; each scene holds one, reached through Instance.
/// </summary>
public class GDK_SFXController : MonoBehaviour
{
    public static GDK_SFXController Instance;

    public AudioSource musicSource;
    public AudioSource sfxSource;

    [Header("Clips in SoundType order")]
    public List<AudioClip> clips;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMusicLoop(SoundType type)
    {
        musicSource.clip = clips[(int)type];
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PauseMusicLoop()
    {
        musicSource.Pause();
    }

    public void PlaySingleSFX(SoundType type)
    {
        sfxSource.PlayOneShot(clips[(int)type]);
    }
}

/*
 * Wraps one AudioSource for music and one-shot effects, reached through the static `instance` that
 * the first awakened copy claims. The level sound helpers check the "Sound" preference first; it
 * defaults to 1, and a stored 0 silences them. Fire sounds are handed to AudioManager_Pitch, so
 * the pitch changes made there never affect this component's own source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]   // Required for the script to work. A audiosource will automatically get added to the gameobject when the script is attached.
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    /// <summary>
    /// The AudioSource on the same GameObject, cached in Awake; RequireComponent makes sure one
    /// exists.
    /// </summary>
    AudioSource audioSource;

    public AudioClip FireSound;
    public AudioClip LevelFailSound;
    public AudioClip LevelClearSound;
    public AudioClip MapLevelClear;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        audioSource = GetComponent<AudioSource>();
    }

    public void SetClip(AudioClip clip)
    {
        audioSource.clip = clip;
    }

    public void PlaySingleSound(AudioClip sound)
    {
        audioSource.PlayOneShot(sound);
    }

    public void PlaySingleSound(AudioClip sound, float _volume)
    {
        audioSource.PlayOneShot(sound, _volume);
    }

    public void PlayMusic()
    {
        audioSource.Play();
    }

    public void StopMusic()
    {
        audioSource.Stop();
    }

    public void PauseMusic()
    {
        audioSource.Pause();
    }

    public void SetVolume(float volume)
    {
        // Clamp01 keeps the volume in 0..1, so 1.4 becomes 1 and -0.2 becomes 0.
        volume = Mathf.Clamp01(volume);

        audioSource.volume = volume;
    }

    public void PlayFireSound(int _perfectCounter)
    {
        // A missing "Sound" key reads as 1, so sound stays on until a 0 is stored.
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            return;
        }
        // The counter is passed through unchanged and the other manager's source plays the clip,
        // so its pitch can rise with consecutive perfect hits.
        AudioManager_Pitch.instance.PlayPerfectSound(_perfectCounter);
    }

    public void PlayLevelFailSound()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            return;
        }
        // The fail clip plays as a one-shot at 0.7 volume, while the clear clips use full volume.
        PlaySingleSound(LevelFailSound, 0.7f);
    }

    public void PlayLevelClearSound()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            return;
        }
        PlaySingleSound(LevelClearSound, 1);
    }

    public void PlayMapLevelClearSound()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            return;
        }
        PlaySingleSound(MapLevelClear, 1);
    }
}

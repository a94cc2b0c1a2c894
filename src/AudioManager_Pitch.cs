/*
 * Plays the perfect-hit clip on its own AudioSource and raises its pitch as the perfect counter
 * grows. Awake claims the static `instance` if it is still empty, caches the source and chooses
 * which clip to use from the stored current level. SetClipCounter has to run again after the level
 * changes, or the clip chosen at Awake stays in use.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]   // Required for the script to work. A audiosource will automatically get added to the gameobject when the script is attached.
public class AudioManager_Pitch : MonoBehaviour
{
    public static AudioManager_Pitch instance;
    AudioSource audioSource;

    public AudioClip[] perfectClips;

    /// <summary>
    /// Index into perfectClips. It is set only by SetClipCounter and stays in 0..Length-1 for
    /// levels of 1 or more.
    /// </summary>
    private int counter = 0;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        audioSource = GetComponent<AudioSource>();

        // Depends on perfectClips being assigned before Awake runs; with an empty array the modulo
        // divides by zero.
        SetClipCounter();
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
        volume = Mathf.Clamp01(volume);

        audioSource.volume = volume;
    }

    public void PlayPerfectSound(int _perfectCounter)
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            return;
        }
        // Each step in the counter adds 0.1 to the pitch: a counter of 1 gives 1.0, 3 gives 1.2
        // and 0 gives 0.9.
        audioSource.pitch = 1 + (_perfectCounter - 1) * 0.1f;

        // The pitch is set on the source, so the change also applies to any later sound played on
        // it.
        PlaySingleSound(perfectClips[counter], 0.08f);
    }

    public void SetClipCounter()
    {
        // Cycles through the clips by level: level 1 uses index 0, and level 5 with three clips
        // uses (5-1)%3 = 1.
        counter = (PlayerPrefs.GetInt("CurrentLevel", 1) - 1) % perfectClips.Length;
    }
}

using UnityEngine;
using UnityEngine.UI;

public class SoundManager_Script : MonoBehaviour
{
    public static SoundManager_Script _instance = null;              // The one sound manager, kept across scenes

    [Header("######### Audio Sources #########")]
    public AudioSource musicSource;                                  // Plays the looping music
    public AudioSource soundSource;                                  // Plays clicks and the level fail/complete sound

    [Header("######### Clips #########")]
    public AudioClip gpSound, mmSound, levelFail, levelComplete, buttonClick;

    [Header("######### Settings Sliders (handed in by the menu) #########")]
    public Slider volumeSilder;
    public Slider musicSilder;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void playMusic_Sound(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void buttonClickSound()
    {
        soundSource.PlayOneShot(buttonClick);
    }

    public void gp_Sound_Stop()
    {
        musicSource.Stop();
    }

    public void gp_Sound_Resume()
    {
        musicSource.Play();
    }

    public void levelFail_Or_CompleteSound(AudioClip clip)
    {
        soundSource.clip = clip;
        soundSource.Play();
    }

    public void Stop_levelFail_Or_CompleteSound()
    {
        soundSource.Stop();
    }

    // Called by the volume slider; the menu applies the saved value again at its start.
    public void set_AudioListinerVolume(float volume)
    {
        AudioListener.volume = volume;
        volumeSilder.value = volume;
        PlayerPrefs.SetFloat("savedVolume", volume);
    }

    // Called by the music slider; the menu applies the saved value again at its start.
    public void set_AudioListinerMusic(float volume)
    {
        musicSource.volume = volume;
        musicSilder.value = volume;
        PlayerPrefs.SetFloat("savedMusicVolume", volume);
    }
}

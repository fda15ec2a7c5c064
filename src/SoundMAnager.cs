/*
 * Plays the game's sounds from one object that survives scene loads and is reached through the
 * static instance. Every play path checks the "Sound" pref at the moment of the call, and the stop
 * paths do not check it, so a sound started before muting can still be stopped.
 */
using UnityEngine;

/// <summary>
/// Persistent sound player. "Sound" 0 means on: effects play only then. The engine, skid and showroom
/// music sources are driven by the scripts directly.
/// </summary>
public class SoundMAnager : MonoBehaviour
{
    public static SoundMAnager instance;

    public AudioSource EnginSound;
    public AudioSource skidSound_Aud;
    public AudioSource ShowRoomBackGround;
    public AudioSource BtnSound;
    public AudioSource BikeCustomizeSound;
    public AudioSource BoostLoopSound;
    public AudioSource ClockTicTacSound;
    public AudioSource Score_Calculation_sound;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void PlayEffect(AudioSource source)
    {
        // An unset pref reads 0, so sound is on by default and any other value mutes it.
        if (PlayerPrefs.GetInt("Sound", 0) == 0)
        {
            source.Play();
        }
    }

    public void BtnSoundPlay()
    {
        PlayEffect(BtnSound);
    }

    public void BikeCustomizeSound_play()
    {
        PlayEffect(BikeCustomizeSound);
    }

    public void BoostLoopSooundPlay()
    {
        PlayEffect(BoostLoopSound);
    }

    public void BoostLoopSooundStop()
    {
        BoostLoopSound.Stop();
    }

    public void ClockTicTacSound_stop()
    {
        ClockTicTacSound.Stop();
    }

    public void Score_Calculation_sound_stop()
    {
        Score_Calculation_sound.Stop();
    }

    public void EngineSoundDisable()
    {
        EnginSound.Stop();
        skidSound_Aud.Stop();
    }

    public void EngineSoundEnable()
    {
        // The engine and skid sounds start together, or stay silent together, under the same check
        // as PlayEffect.
        if (PlayerPrefs.GetInt("Sound", 0) == 0)
        {
            EnginSound.Play();
            skidSound_Aud.Play();
        }
    }
}

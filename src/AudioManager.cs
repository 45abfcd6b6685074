/*
 * Holds the game's sound clips and two audio sources: the scene music, and a customer channel that
 * other scripts use for one-shot effects. A singleton that is found lazily gives access to all of
 * them, and other scripts mostly read these fields directly through instance.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip sfxAddedProduct;
    public AudioClip sfxWrongProductSelected;
    public AudioClip sfxRigthTotalPrice;
    public AudioClip sfxWrongTotalPrice;
    public AudioClip sfxShowTotalPriceDialog;
    public AudioClip sfxPauseTheGame;
    public AudioClip sfxPausedGameWaiting;
    public AudioClip sfxNombersCalculator;
    public AudioClip sfxHelloCustomer;
    public AudioClip sfxLoseTheGame;
    public AudioClip sfxWinTheGame;

    private static AudioManager _instance;
    // make _instance accesible with the singleton
    public static AudioManager instance
    {
        // Searches the scene only while nothing is cached, so a missing AudioManager makes this
        // return null and repeats the search on every access.
        get
        {
            if(_instance == null)
            {
                _instance = GameObject.FindObjectOfType<AudioManager>();
            }
            return(_instance);
        }
    }

    public AudioSource audioSourceScene;
    public AudioSource audioSourceCustomer;

    void Awake()
    {
    }

    /// <summary>
    /// With no clip it plays the scene source whatever audioSrc is passed; with a clip it layers
    /// that clip on audioSrc without stopping what is already playing.
    /// </summary>
    public void PlaySound(AudioSource audioSrc, AudioClip clip = null)
    {
        if (clip == null)
        {
            audioSourceScene.Play();
        }
        else
        {
            audioSrc.PlayOneShot(clip);
        }
    }

    public void StopSound(AudioSource audioSrc)
    {
        audioSrc.Stop();
    }

    public void PauseSound(AudioSource audioSrc)
    {
        audioSrc.Pause();
    }
}

/*
 * Runs the ending scene: on start it shows an interstitial and a banner and plays the finish
 * sound, and its buttons play a click sound before returning home or opening the social page and
 * the store listing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Finish : MonoBehaviour
{
    [SerializeField]
    private AudioClip sfxFacebook;
    [SerializeField]
    private AudioClip sfxFinish;
    [SerializeField]
    private AudioSource audioSource;

    private void Start() {
        AdManager.Instance.ShowInterstitial();
        AdManager.Instance.ShowBanner();

        audioSource.PlayOneShot(sfxFinish);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void HomeScene()
    {
        // The scene loads right after PlayOneShot is called, so the clip may be cut short.
        audioSource.PlayOneShot(sfxFacebook);
        SceneManager.LoadScene("main");
    }

    public void facebookButton()
    {
        audioSource.PlayOneShot(sfxFacebook);
        Application.OpenURL("https://www.facebook.com/PAGE_ID_PLACEHOLDER/");
    }

    public void GooglePlayButton()
    {
        audioSource.PlayOneShot(sfxFacebook);
        Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
    }
}

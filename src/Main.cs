/*
 * Runs a menu screen through UI button callbacks. Each public method plays a one-shot sound on the
 * shared audio source, then either switches which dialog GameObjects are active, loads the stage
 * scene, opens an external page, clears saved preferences or quits. The config dialog acts as a
 * hub: the reset and exit buttons hide it and show their own confirmation dialog, and declining
 * either confirmation shows it again. Confirming a reset leads to a completion dialog, whose
 * button also returns to the config dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Main : MonoBehaviour {

    [SerializeField]
    private GameObject configDialog;

    [SerializeField]
    private GameObject resetDialog;

   [SerializeField]
    private GameObject exitDialog;

    [SerializeField]
    private GameObject confermResetDialog;

   [SerializeField]
    private AudioSource mainAudioSource;

   [SerializeField]
   private AudioClip sfxPlay;

   [SerializeField]
   private AudioClip sfxconfig;

   [SerializeField]
   private AudioClip sfxFacebook;

   [SerializeField]
   private  AudioClip sfxCloseDialog;

   [SerializeField]
   private AudioClip sfxResponde;

   [SerializeField]
   private  AudioClip sfxElementConfig;


    /// <summary>
    /// The sound starts right before the scene load, and "Stages" must be a scene included in the
    /// build for LoadScene to succeed.
    /// </summary>
    public void Play()
    {
        mainAudioSource.PlayOneShot(sfxPlay);
        SceneManager.LoadScene("Stages");
    }

    /// <summary>
    /// One handler both opens and closes the dialog: the button passes true to open it with the
    /// config sound, or false to close it with the close sound.
    /// </summary>
    public void ShowDialogConfig(bool show)
    {
        if (show)
        {
            mainAudioSource.PlayOneShot(sfxconfig);
            configDialog.SetActive(true);
        }else
        {
            mainAudioSource.PlayOneShot(sfxCloseDialog);
            configDialog.SetActive(false);
        }
    }

    public void facebookButton()
    {
        mainAudioSource.PlayOneShot(sfxFacebook);
        Application.OpenURL("https://social.example/game-page/");
    }

    public void PrivacyPolicyButton()
    {
        mainAudioSource.PlayOneShot(sfxFacebook);
        Application.OpenURL("https://policy.example/privacy-policy");
    }

    #region ResetDialog
    public void ResetComplited()
    {
        mainAudioSource.PlayOneShot(sfxElementConfig);
        confermResetDialog.SetActive(false);
        configDialog.SetActive(true);
    }

    public void ResetGameButton()
    {
        mainAudioSource.PlayOneShot(sfxElementConfig);
        configDialog.SetActive(false);
        resetDialog.SetActive(true);
    }
    #endregion ResetDialog

    public void ExitGameButton()
    {
        mainAudioSource.PlayOneShot(sfxElementConfig);
        configDialog.SetActive(false);
        exitDialog.SetActive(true);
    }


    public void ResetGame(bool reset)
    {
        if (reset)
        {
            // Saved data is wiped only when the "nbLevels" key exists, and DeleteAll then removes
            // every PlayerPrefs key. Without that key nothing is deleted, but the completion
            // dialog is still shown.
            if (PlayerPrefs.HasKey("nbLevels"))
            {
                PlayerPrefs.DeleteAll();
            }
            mainAudioSource.PlayOneShot(sfxResponde);
            resetDialog.SetActive(false);
            confermResetDialog.SetActive(true);
        }else
        {
            mainAudioSource.PlayOneShot(sfxResponde);
            configDialog.SetActive(true);
            resetDialog.SetActive(false);
        }
    }

    public void ExitGame(bool exit)
    {
        if (exit)
        {
            mainAudioSource.PlayOneShot(sfxElementConfig);
            // Application.Quit has no effect when running inside the Unity editor.
            Application.Quit();
        }else
        {
            mainAudioSource.PlayOneShot(sfxResponde);
            configDialog.SetActive(true);
            exitDialog.SetActive(false);
        }
    }



}

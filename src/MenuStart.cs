/*
 * Start menu that checks for a newer game version, restores the saved sound setting and shows the
 * preview character. Start launches a coroutine that downloads a version number and shows
 * versionMessageObj when it is higher than the local GameVersion. OpenMenu applies the "sound"
 * preference to AudioListener.volume and to the toggle buttons. The first opening only plays the
 * menu's animation; later openings show the character and start menu music directly.
 */
using System.Collections;
using UnityEngine;

public class MenuStart : Menu
{
    public GameObject menuChar;
    public GameObject soundOnButton;
    public GameObject soundOffButton;
    [SerializeField] private GameObject versionMessageObj;

    private bool soundOn = true;
    private bool firstTime = true;

    void Start()
    {
        // The response text is parsed below as a single float.
        const string checkURL = "http://www.games-studio.example/game/version_and.txt";

        StartCoroutine(CheckVersion(checkURL));
    }

    private IEnumerator CheckVersion(string checkURL)
    {
        WWW www = new WWW(checkURL);
        yield return www;

        // Any non-empty error hides the version message and ends the check.
        if(www.error != string.Empty && www.error != null)
        {
            Debug.Log(www.error);
            if (versionMessageObj != null)
            {
                versionMessageObj.SetActive(false);
            }
        }
        else
        {
            float myVersion = 0;
            float theirVersion = 0;
            // Versions compare as floats, so local "0.1" against remote "0.2" shows the message.
            // If either string fails to parse, the message stays hidden.
            bool didParse = float.TryParse(NetworkManagerTorrinex.Instance().GameVersion(), out myVersion);
            didParse &= float.TryParse(www.text, out theirVersion);
            if (didParse && myVersion < theirVersion)
            {
                if (versionMessageObj != null)
                {
                    versionMessageObj.SetActive(true);
                }
            }
            else
            {
                if (versionMessageObj != null)
                {
                    versionMessageObj.SetActive(false);
                }
            }
        }
    }

    public override void OpenMenu()
    {
        base.OpenMenu();
        // A missing "sound" key counts as sound on; only a stored 0 mutes.
        if (PlayerPrefs.HasKey("sound") && PlayerPrefs.GetInt("sound") == 0)
        {
            soundOn = false;
            AudioListener.volume = 0;
            soundOffButton.SetActive(true);
            soundOnButton.SetActive(false);
        }
        else
        {
            soundOn = true;
            AudioListener.volume = 1;
            soundOffButton.SetActive(false);
            soundOnButton.SetActive(true);
        }
        // Only later openings show the character and start music here. ShowStartCharacter and
        // PlayMusic are public for the first time.
        if (firstTime)
        {
            firstTime = false;
            Animation anim = GetComponent<Animation>();
            anim.Play();
        }
        else
        {
            menuChar.SetActive(true);
            PlayMusic();
        }
    }

    public override void CloseMenu()
    {
        base.CloseMenu();

        // The character stays visible when switching to the character menu, which also shows it.
        if (MenusManager.Instance().GetCurMenuType() != MenuType.CHARACTER)
        {
            menuChar.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the volume, the stored preference and both buttons together, so OpenMenu reads back
    /// the same state.
    /// </summary>
    public void ToggleSound()
    {
        if (soundOn)
        {
            AudioListener.volume = 0.0f;
            PlayerPrefs.SetInt("sound", 0);
            soundOffButton.SetActive(true);
            soundOnButton.SetActive(false);
            soundOn = false;
        }
        else
        {
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("sound", 1);
            soundOffButton.SetActive(false);
            soundOnButton.SetActive(true);
            soundOn = true;
        }
    }

    public void ShowStartCharacter()
    {
        menuChar.SetActive(true);
    }

    public void PlayWhoosh()
    {
        SoundManager.PlaySound2D(GameSound.Menu_Swish, 1.0f);
    }

    public void PlayChing()
    {
        SoundManager.PlaySound2D(GameSound.Menu_TitleSound, 1.0f);
    }

    public void PlayMusic()
    {
        SoundManager.PlayMenuMusic();
    }
}

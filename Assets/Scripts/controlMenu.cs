/*
 * Runs the menu and options screens. Start reads the stored control mode and sound flag from
 * PlayerPrefs and sets the radio and sound sprites to match. It shows the saved cash only in the
 * "menu" scene. Each settings button writes PlayerPrefs first and then redraws from PlayerPrefs,
 * so the stored values, not the fields, are what carry over between scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public partial class controlMenu : MonoBehaviour
{
    public string linkMoreGames;
    public bool soundState;
    public Sprite soundOnImage;
    public Sprite soundOffImage;
    public Sprite checkedRadio;
    public Sprite uncheckedRadio;
    public string controlMode;

    // Use this for initialization
    public void Start()
    {
        // The "accelerometer" default matches the one UpdateControlOptions uses, so on a first
        // launch tilt shows as selected.
        controlMode = PlayerPrefs.GetString("controllerMode", "accelerometer");
        print(controlMode);
        UpdateSoundOptions();
        UpdateControlOptions();
        if (Application.loadedLevelName == "menu")
        {
            if (linkMoreGames == string.Empty)
                Debug.LogError("Lipseste linkul de more Games");
            // Cash is stored as a float and shown with no decimals, so 1234.6 displays as "1235".
            // A missing key displays as "0".
            GameObject.Find("cash").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash").ToString("F0");
        }
    }

    public void OnPlay()
    {
        Application.LoadLevelAsync("mode");
    }

    public void OnCars()
    {
        Application.LoadLevel("cars");
    }

    public void OnOptions()
    {
        HandleGroups("optionsPanel", true);
    }

    public void OnMoreGames()
    {
        Application.OpenURL(linkMoreGames);
    }

    public void OnTiltButton()
    {
        PlayerPrefs.SetString("controllerMode", "accelerometer");
        PlayerPrefs.Save();
        UpdateControlOptions();
    }

    public void OnArrowsButton()
    {
        PlayerPrefs.SetString("controllerMode", "buttons");
        PlayerPrefs.Save();
        UpdateControlOptions();
    }

    public void OnLetsGo()
    {
        GameObject.Find("loading").GetComponent<Image>().enabled = true;
        Application.LoadLevel("game");
    }

    public void OnSoundButton()
    {
        // This flips the value UpdateSoundOptions last copied from PlayerPrefs, then stores it as
        // 1 or 0 so the redraw below reads the new state.
        soundState = !soundState;
        if (soundState)
        {
            PlayerPrefs.SetInt("soundState", 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("soundState", 0);
            PlayerPrefs.Save();
        }
        UpdateSoundOptions();
    }

    public void OnClose()
    {
        HandleGroups("optionsPanel", false);
    }

    public void HandleGroups(string groupName, bool state)
    {
        CanvasGroup group = GameObject.Find(groupName).GetComponent<CanvasGroup>();
        // A hidden panel stays in the scene. Turning off interactable and blocksRaycasts stops it
        // from taking clicks meant for the buttons under it.
        group.alpha = state ? 1 : 0;
        group.interactable = state;
        group.blocksRaycasts = state;
    }

    public void UpdateControlOptions()
    {
        // Only the two known values change the sprites; any other stored string leaves both radios
        // as they were.
        if (PlayerPrefs.GetString("controllerMode", "accelerometer") == "buttons")
        {
            GameObject.Find("tiltRadio").GetComponent<Image>().sprite = uncheckedRadio;
            GameObject.Find("arrowsRadio").GetComponent<Image>().sprite = checkedRadio;
        }
        else if (PlayerPrefs.GetString("controllerMode", "accelerometer") == "accelerometer")
        {
            GameObject.Find("tiltRadio").GetComponent<Image>().sprite = checkedRadio;
            GameObject.Find("arrowsRadio").GetComponent<Image>().sprite = uncheckedRadio;
        }
    }

    public void UpdateSoundOptions()
    {
        if (PlayerPrefs.GetInt("soundState", 1) == 1)
        {
            soundState = true;
            GameObject.Find("soundButton").GetComponent<Image>().sprite = soundOnImage;
        }
        else if (PlayerPrefs.GetInt("soundState", 1) == 0)
        {
            soundState = false;
            GameObject.Find("soundButton").GetComponent<Image>().sprite = soundOffImage;
        }
    }
}

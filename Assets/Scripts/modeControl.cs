/*
 * Mode selection screen. Each mode button stores its name under "gameMode", saves at once, shows
 * the "loading" image and loads the "options" scene. The cars button loads "cars" directly and
 * stores nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class modeControl : MonoBehaviour
{
    public void OnSelectCars()
    {
        Application.LoadLevel("cars");
    }

    public void OnEndless()
    {
        PlayerPrefs.SetString("gameMode", "endless");
        PlayerPrefs.Save();
        GameObject.Find("loading").GetComponent<Image>().enabled = true;
        Application.LoadLevel("options");
    }

    public void OnTimeTrial()
    {
        PlayerPrefs.SetString("gameMode", "timeTrial");
        PlayerPrefs.Save();
        GameObject.Find("loading").GetComponent<Image>().enabled = true;
        Application.LoadLevel("options");
    }

    public void OnFreeRide()
    {
        PlayerPrefs.SetString("gameMode", "freeRide");
        PlayerPrefs.Save();
        GameObject.Find("loading").GetComponent<Image>().enabled = true;
        Application.LoadLevel("options");
    }
}

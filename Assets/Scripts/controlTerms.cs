/*
 * Terms screen. Agreeing stores a "terms" flag of 1, and any later start with that flag skips
 * straight to the "preloader" scene. Disagreeing quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class controlTerms : MonoBehaviour
{
    public Sprite landscape;
    public Sprite portrait;

    // Use this for initialization
    public void Start()
    {
        // A missing key reads as 0, so a first launch stays on this screen.
        if (PlayerPrefs.GetInt("terms", 0) == 1)
        {
            GameObject.Find("loading").GetComponent<Image>().enabled = true;
            SceneManager.LoadScene("preloader");
        }
    }

    public void OnLink()
    {
        Application.OpenURL("http://www.gamestudio.example/privacy-policy.php");
    }

    public void OnAgree()
    {
        PlayerPrefs.SetInt("terms", 1);
        PlayerPrefs.Save();
        GameObject.Find("loading").GetComponent<Image>().enabled = true;
        Application.LoadLevel("preloader");
    }

    public void OnDisagree()
    {
        Application.Quit();
    }

}

/*
 * End-screen buttons: each one shows the "loading" image and then loads either the "game" scene
 * again or the "menu" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class controlFinal : MonoBehaviour
{
    public void OnReplay()
    {
        GameObject.Find("loading").GetComponent<Image>().enabled = true;
        Application.LoadLevel("game");
    }

    public void OnMenu()
    {
        GameObject.Find("loading").GetComponent<Image>().enabled = true;
        Application.LoadLevel("menu");
    }
}

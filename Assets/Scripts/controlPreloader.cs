/*
 * Loads the "menu" scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class controlPreloader : MonoBehaviour
{
    // Use this for initialization
    public void Start()
    {
        Application.LoadLevel("menu");
    }
}

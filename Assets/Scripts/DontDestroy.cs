/*
 * Keeps its audio source alive across scene loads. Each frame it sets the volume from the saved
 * sound toggle (0 or 1), capped at 0.7 in the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DontDestroy : MonoBehaviour
{
    public virtual void Update()
    {
        if(Application.loadedLevelName == "game")
            (GetComponent(typeof(AudioSource)) as AudioSource).volume = Mathf.Min(0.7f, PlayerPrefs.GetInt("soundState", 1));
        else
            (GetComponent(typeof(AudioSource)) as AudioSource).volume = PlayerPrefs.GetInt("soundState", 1);
    }

    public virtual void Awake()
    {
        DontDestroyOnLoad( this );
    }
}

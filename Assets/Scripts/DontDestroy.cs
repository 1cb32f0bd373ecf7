using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DontDestroy : MonoBehaviour
{
    public virtual void Update()
    {
        if(Application.loadedLevelName == "game")
            (GetComponent(typeof(AudioSource)) as AudioSource).volume = Mathf.Min((float)0.7, PlayerPrefs.GetInt("soundState", 1));
        else
            (GetComponent(typeof(AudioSource)) as AudioSource).volume = PlayerPrefs.GetInt("soundState", 1);
    }

    public virtual void Awake()
    {
        DontDestroyOnLoad( this );
    }
}

/*
 * Pause and exit menu that survives scene loads. Escape or OnExit shows the exit panel images and
 * freezes time, and OnContinue hides them and resumes. The other handlers open a store page, a
 * configurable link, or quit.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public partial class ExitScript : MonoBehaviour
{
    public string link = null;

    public virtual void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
            OnExit();
    }

    public virtual void OnExit()
    {
        ToggleMood("ExitPanel", true);
        ToggleMood("ContinueExit", true);
        ToggleMood("MoreGamesExit", true);
        ToggleMood("QuitExit", true);
        ToggleMood("newGameExit", true);
        // A timeScale of 0 makes deltaTime 0, so every deltaTime-driven movement and timer stops
        // until OnContinue restores 1.
        Time.timeScale = 0f;
    }

    public virtual void OnContinue()
    {
        ToggleMood("ExitPanel", false);
        ToggleMood("ContinueExit", false);
        ToggleMood("MoreGamesExit", false);
        ToggleMood("QuitExit", false);
        ToggleMood("newGameExit", false);
        Time.timeScale = 1f;
    }

    public virtual void OnMoreGames()
    {
        Application.OpenURL( "market://search?q=pub:DalvaTra" );
    }

    public virtual void OnImageExit()
    {
        Application.OpenURL( link );
    }

    public virtual void OnQuit()
    {
        Application.Quit();
    }

    public virtual void ToggleMood(string name, bool state)
    {
        (GameObject.Find(name).GetComponent(typeof(Image)) as Image).enabled = state;
    }

    public virtual void Awake()
    {
        DontDestroyOnLoad( this );
    }
}

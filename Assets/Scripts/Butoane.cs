/*
 * Menu buttons. Play turns on the loading panel image and its text, then loads the garage scene.
 * The other button opens a store search page.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Butoane : MonoBehaviour
{
    public virtual void OnPlay()
    {
        (GameObject.Find("LoadingPanel").GetComponent(typeof(Image)) as Image).enabled = true;
        (GameObject.Find("Loading...").GetComponent(typeof(Text)) as Text).enabled = true;
        Application.LoadLevel("garage");
    }

    public virtual void OnMoreGames()
    {
        Application.OpenURL( "market://search?q=pub:EvleLix" );
    }
}

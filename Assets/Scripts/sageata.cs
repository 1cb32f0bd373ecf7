/*
 * Starts with the "SageataBackground" object off-screen at 1.5 screen widths and fetches an HTTP
 * reply whose fields are split by "|". It then downloads the image named in the first field, shows
 * it on two Images and gives the second field to ExitScript. The arrow handlers move the panel's
 * target and pause or resume game time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class sageata : MonoBehaviour {
	string appId;
	string link;
	WWW www;
	string result;
	string linkImagine;
	string linkMarket;
	int access;
	GameObject imagine;
	float w;
	float h;
	Sprite spriteImage;
	public Sprite d;
	public Sprite sageataI;
	float pozitiaToGo;
	GameObject sb;
	public IEnumerator Start () {
		appId = "YOUR_APP_ID";

		link = "http://www.adserver.example/ads.php?market_id="+appId;
		pozitiaToGo = Screen.width * 1.5f;
		sb = GameObject.Find ("SageataBackground");
		sb.transform.position = new Vector3 (pozitiaToGo, sb.transform.position.y, sb.transform.position.z);
		imagine = GameObject.Find ("SageataImage");
		WWW www = new WWW(link);
		yield return www;
		result = www.text;
		// The reply is read as image link, "|", store link, "|", then one digit, so "a|b|1" gives
		// access 1.
		linkImagine = result.Substring(0, result.IndexOf("|"));
		result = result.Substring(result.IndexOf("|") + 1);
		linkMarket = result.Substring(0, result.IndexOf("|"));
		result = result.Substring(result.IndexOf("|") + 1);
		access = int.Parse(result.Substring(0,1));
		www = new WWW(linkImagine);
		yield return www;
		w = www.texture.width;
		h = www.texture.height;
		spriteImage = Sprite.Create (www.texture, new Rect(0f, 0f, w, h), new Vector2(0f,0f));
		imagine.GetComponent<Image> ().sprite = spriteImage;
		GameObject.Find ("newGameExit").GetComponent<Image> ().sprite = spriteImage;
		GameObject.Find ("ExitCanvas").GetComponent<ExitScript> ().link = linkMarket;
	}

	// Update is called once per frame
	public void Update () {
		// Each frame covers 60% of the remaining distance, so a 100-pixel gap becomes 40 and then
		// 16. The step ignores Time.deltaTime, so the panel still slides while time is paused.
		sb.transform.position = new Vector3 (Mathf.Lerp (sb.transform.position.x, pozitiaToGo, 0.6f), sb.transform.position.y, sb.transform.position.z);
	}

	public void OnSageataLeft(){
		pozitiaToGo = Screen.width * 0.5f;
		Time.timeScale = 0;
	}

	public void OnSageataRight(){
		pozitiaToGo = Screen.width * 1.5f;
		Time.timeScale = 1;
	}

	public void OnImage(){
		Application.OpenURL(linkMarket);
	}

	void Awake () {
		DontDestroyOnLoad(this);
	}
}

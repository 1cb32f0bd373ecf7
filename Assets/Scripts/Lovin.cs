/*
 * Initializes AppLovin on Start and shows interstitials, preloading the next one after each.
 */
using UnityEngine;

public class Lovin : MonoBehaviour 
{
public static bool odataLovin=true;
	// Use this for initialization
	void Start () 
	{
		AppLovin.InitializeSdk();		
        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");    
		AppLovin.PreloadInterstitial ();			
		}

	public static void showL()
	{
		AppLovin.ShowInterstitial ();
			// Queues the next ad for the following call.
			AppLovin.PreloadInterstitial ();
	}
		
}

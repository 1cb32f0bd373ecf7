/*
 * Counts starts in a static counter shared by every instance to pick which network shows an
 * interstitial.
 */
using UnityEngine;

public class inter : MonoBehaviour 
{
public static int count;
	// Use this for initialization
	void Start () 
	{
		count+=1;
		print (count);
		// Only count 2 uses AppLovin; others, like 1 or 3, use AdMob.
		if(count==2)
		{
			AppLovin.ShowInterstitial ();
			AppLovin.PreloadInterstitial ();
		}
		else
		{
			AdMobAndroid.displayInterstital ();
AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
		}
		
	}
	
}

// Stand-in for the AppLovin and AdMob (AdMobAndroid) ad plug-ins: each call prints one line naming it; no ad network is reached.
using System;

public static class AppLovin
{
    public static void InitializeSdk() => Console.WriteLine("AppLovin.InitializeSdk");
    public static void SetSdkKey(string sdkKey) => Console.WriteLine("AppLovin.SetSdkKey " + sdkKey);
    public static void PreloadInterstitial() => Console.WriteLine("AppLovin.PreloadInterstitial");
    public static void ShowInterstitial() => Console.WriteLine("AppLovin.ShowInterstitial");
}

public static class AdMobAndroid
{
    public static void requestInterstital(string adUnitId) => Console.WriteLine("AdMobAndroid.requestInterstital " + adUnitId);
    public static void displayInterstital() => Console.WriteLine("AdMobAndroid.displayInterstital");
}

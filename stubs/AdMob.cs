// Stand-in for the AdMob plug-in (an ad service, not rebuilt): it serves no ad and prints one line for each call.
using UnityEngine;

public enum AdMobAndroidAd { Admob_smartBanner }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
	public static void init(string publisherId) => Host.Log("ad: set up for " + publisherId);
	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement) => Host.Log("ad: " + type + " shown at " + placement);
	public static void destroyBanner() => Host.Log("ad: banner removed");
	public static void refreshAd() => Host.Log("ad: banner refreshed");
}

// Stand-in for the ad service: serves the game's IAdsense, shows no ad and writes a line for each call.
using UnityEngine;

public class AdmobAdsense : IAdsense
{
    private static AdmobAdsense instance;

    public static IAdsense GetInstance()
    {
        if (instance == null)
            instance = new AdmobAdsense();
        return instance;
    }

    public void ShowBanner() { Debug.Log("Ad: banner shown"); }

    public void HideBanner() { Debug.Log("Ad: banner hidden"); }

    public void ShowInterstitialAds() { Debug.Log("Ad: interstitial shown"); }
}

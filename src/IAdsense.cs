/// <summary>
/// The ad service as the game calls it; AdmobAdsense.GetInstance() serves one.
/// </summary>
public interface IAdsense
{
    void ShowBanner();
    void HideBanner();
    void ShowInterstitialAds();
}

// Stand-in for the AdmobAd ad plug-in, not an ad service: it shows no ad and writes each request to standard output.
using System;

public class AdmobAd
{
	public enum BannerAdType { SmartBanner }
	public enum AdLayout { Bottom }

	static readonly AdmobAd instance = new AdmobAd();

	public static AdmobAd Instance() => instance;
	public void LoadBannerAd(BannerAdType type, AdLayout layout) => Console.WriteLine("AdmobAd: banner " + type + " at " + layout + " asked for; no ad shown");
	public void ShowBannerAd() => Console.WriteLine("AdmobAd: banner show asked for; no ad shown");
	public void LoadInterstitialAd(bool show) => Console.WriteLine("AdmobAd: interstitial asked for; no ad shown");
}

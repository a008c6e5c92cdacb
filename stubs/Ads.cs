// Stand-ins for the ad and cross-promotion services (TGAds, SeldeZo, SeldeZoBarController,
// FullScreenAdController, AdBannerObserver, InterstitialAds): each logs what it is asked and shows no
// ads. Their app lists start empty; only a test's own call adds to them.
using System.Collections;
using UnityEngine;

public class TGAds
{
	static TGAds s_shared = new TGAds();

	public ArrayList m_apps = new ArrayList();

	public static TGAds SharedTGAds()
	{
		return s_shared;
	}
}

public class SeldeZo
{
	static SeldeZo s_shared = new SeldeZo();

	public ArrayList m_apps = new ArrayList();

	public static SeldeZo SharedSeldeZo()
	{
		return s_shared;
	}

	public IEnumerator DownloadAdsData()
	{
		Debug.Log("SeldeZo: ads data asked for (stand-in: none)");
		yield break;
	}
}

public class SeldeZoBarController : MonoBehaviour
{
	public void TappedOnButton(string buttonName)
	{
		Debug.Log("SeldeZoBarController: tapped " + buttonName);
	}
}

public class FullScreenAdController : MonoBehaviour
{
	public bool m_bAdsDisplaying;

	public IEnumerator StartGettingAdsAndDisplay()
	{
		Debug.Log("FullScreenAdController: full-screen ad asked for (stand-in: none)");
		yield break;
	}
}

public static class AdBannerObserver
{
	public static void Initialize()
	{
		Debug.Log("AdBannerObserver: initialized (stand-in: no banners)");
	}
}

public static class InterstitialAds
{
	public static void StartAds()
	{
		Debug.Log("InterstitialAds: started (stand-in: no ads)");
	}

	public static void ShowAds()
	{
		Debug.Log("InterstitialAds: interstitial asked for (stand-in: none)");
	}
}

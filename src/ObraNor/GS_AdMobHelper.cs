/*
 * Wraps the Google Mobile Ads banner and interstitial. Start publishes the component as the static
 * Instance, reads the platform's ad IDs from GSAdMobSettings and keeps the object across scene
 * loads; Instance is null until then. Banner and interstitial are each created lazily on the first
 * request made while online, and the handlers log every ad event. Failed loads and finished
 * interstitials destroy the ad and request a new one, so while online a fresh ad keeps being
 * fetched.
 */
using UnityEngine;
using System;

using GoogleMobileAds;
using GoogleMobileAds.Api;

namespace ObraNor
{
	/**
	* GS_AdMobHelper Script
	*/
	public class GS_AdMobHelper : MonoBehaviour
	{
		private BannerView bannerView;
		private InterstitialAd interstitialAd;

		/// <summary>
		/// Read when the banner is first created; later changes take effect only after
		/// DestroyBanner.
		/// </summary>
		public AdPosition adPosition = AdPosition.Bottom;
		public CustomAdSize adSize = CustomAdSize.SmartBanner;
		/// <summary>
		/// Used only when adSize is Custom, with a default of 320x50.
		/// </summary>
		[HideInInspector]
		public int AdCustomWidth = 320;
		[HideInInspector]
		public int AdCustomHeight = 50;

		private static GS_AdMobHelper instance;

		private string bAdID;
		private string iAdID;

		public static GS_AdMobHelper Instance {
			get {
				return instance;
			}
		}

		void Start ()
		{
			instance = this;
			SetUpAdIDs ();
			DontDestroyOnLoad (this);
		}

		/// <summary>
		/// Reads the iOS IDs on an iPhone and the Android IDs on every other platform.
		/// </summary>
		void SetUpAdIDs ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				bAdID = GSAdMobSettings.GetIOS_BannerAdID ();
				iAdID = GSAdMobSettings.GetIOS_InterstitialAdID ();
			} else {
				bAdID = GSAdMobSettings.GetAndroid_BannerAdID ();
				iAdID = GSAdMobSettings.GetAndroid_InterstitialAdID ();
			}

		}

		/// <summary>
		/// Checks only that some network is reachable.
		/// </summary>
		public bool HasInternetConnection ()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		private AdSize GetAdSize ()
		{
			switch (adSize) {
			case CustomAdSize.Banner:
				return AdSize.Banner;	
			case CustomAdSize.Custom:
			
				return new AdSize (AdCustomWidth, AdCustomHeight);
				
			case CustomAdSize.IABBanner:
				return AdSize.IABBanner;
			case CustomAdSize.Leaderboard:
				return AdSize.Leaderboard;
			case CustomAdSize.MediumRectangle:
				return AdSize.MediumRectangle;
			case CustomAdSize.SmartBanner:
				return AdSize.SmartBanner;
			default:
				return AdSize.SmartBanner;
			}
		}

		//CALL THIS METHOD TO SHOW BANNER
		public void ShowBanner ()
		{
			// Does nothing when offline. The first call builds and loads the view; later calls
			// just show the existing view.
			if (HasInternetConnection ()) {
				if (bannerView == null) {
					bannerView = new BannerView (bAdID, GetAdSize (), adPosition);
					// Register for ad events.
					bannerView.AdLoaded += HandleAdLoaded;
					bannerView.AdFailedToLoad += HandleAdFailedToLoad;
					bannerView.AdOpened += HandleAdOpened;
					bannerView.AdClosing += HandleAdClosing;
					bannerView.AdClosed += HandleAdClosed;
					bannerView.AdLeftApplication += HandleAdLeftApplication;
					// Load a banner ad.
					bannerView.LoadAd (createAdRequest ());
				} else {
					bannerView.Show ();
				}
			}
		}

		//CALL THIS METHOD TO HIDE BANNER
		public void HideBanner ()
		{
			if (bannerView == null) {
				return;
			}
			bannerView.Hide ();
		}

		//CALL THIS METHOD TO PERMANENTLY DESTROY THE BANNER
		public void DestroyBanner ()
		{
			// Clearing the field makes the next ShowBanner create and load a new view.
			if (bannerView == null) {
				return;
			}
			bannerView.Destroy ();
			bannerView = null;
		}

		//CALL THIS METHOD TO CACHE INTERSTITIAL AD (OPTIONAL)
		public void CacheInterstitial ()
		{
			// The ad object is created once and reused, but every call requests a new load.
			if (HasInternetConnection ()) {
				if (interstitialAd == null) {
					// Initialize an InterstitialAd.
					interstitialAd = new InterstitialAd (iAdID);
					// Register for ad events.
					interstitialAd.AdLoaded += HandleInterstitialLoaded;
					interstitialAd.AdFailedToLoad += HandleInterstitialFailedToLoad;
					interstitialAd.AdOpened += HandleInterstitialOpened;
					interstitialAd.AdClosing += HandleInterstitialClosing;
					interstitialAd.AdClosed += HandleInterstitialClosed;
					interstitialAd.AdLeftApplication += HandleInterstitialLeftApplication;
				}
				interstitialAd.LoadAd (createAdRequest ());
			}
		}

		private AdRequest createAdRequest ()
		{
			return new AdRequest.Builder ().Build ();
		}

		//CALL THIS METHOD TO FIND IF THE INTERSTITIAL IS CACHED , 
		//AND IF YOU GET TRUE , ONLY THEN CALL THE ShowInterstitial() METHOD
		public bool hasInterstitial ()
		{
			// A missing ad starts caching and reports false, since a load can't finish within this
			// call.
			if (interstitialAd == null) {
				// Initialize an InterstitialAd.
				CacheInterstitial ();
				return false;	
			}
			return interstitialAd.IsLoaded ();
		}
		//CALL THIS METHOD TO SHOW THE INTERSTITIAL (ONLY THE CACHED INTERSTITIAL WILL BE SHOWN)
		public void ShowInterstitial ()
		{
			// Shows only an already loaded ad; otherwise it requests another load and shows
			// nothing.
			if (hasInterstitial ()) {
				interstitialAd.Show ();
			} else {
				CacheInterstitial();
			}
		}
		//CALL THIS METHOD TO DESTROY THE INTERSTITIAL (NO NEED TO CALL NORMALLY)
		public void DestroyInterstitial ()
		{
			if (interstitialAd == null) {
				return;
			}
			interstitialAd.Destroy ();
			interstitialAd = null;
		}

		public void Support ()
		{
			Application.OpenURL ("http://www.adhelper.example/GS_AdMobHelper");
		}
	
		#region HANDLE AD EVENTS

		public void HandleAdLoaded (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleAdLoaded event received.");
		}	
	
		public void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
		{
			MonoBehaviour.print (
			"HandleFailedToReceiveAd event received with message: " + args.Message);
			// Discards the failed view and calls ShowBanner, which builds a new one and retries if
			// still online.
			bannerView.Destroy ();
			bannerView = null;
			ShowBanner ();
			// Handle the ad failed to load event.
		}	
	
		public void HandleAdOpened (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleAdOpened event received");
		}
	
		void HandleAdClosing (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleAdClosing event received");
		}
		
		public void HandleAdClosed (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleAdClosed event received");
		}	
	
		public void HandleAdLeftApplication (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleAdLeftApplication event received");
		}
		
		#endregion
		#region HANDLE INTERSTITIAL EVENTS
		
		public void HandleInterstitialLoaded (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleInterstitialLoaded event received.");
		}	
		
		public void HandleInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args)
		{
			MonoBehaviour.print (
			"HandleInterstitialFailedToLoad event received with message: " + args.Message);
			// The failed interstitial is replaced with a freshly requested one.
			DestroyInterstitial ();
			CacheInterstitial ();
		}	
		
		public void HandleInterstitialOpened (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleInterstitialOpened event received");
		}
		
		void HandleInterstitialClosing (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleInterstitialClosing event received");
		}
		
		public void HandleInterstitialClosed (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleInterstitialClosed event received");
			// Replaced as soon as it closes, so the next ShowInterstitial can find a loaded ad.
			DestroyInterstitial ();
			CacheInterstitial ();
		}
		
		public void HandleInterstitialLeftApplication (object sender, EventArgs args)
		{
			MonoBehaviour.print ("HandleInterstitialLeftApplication event received");
			DestroyInterstitial ();
			CacheInterstitial ();
		}
		
		#endregion
	}


}

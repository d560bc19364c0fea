/*
 * Stores the banner and interstitial ad unit IDs for iOS and Android in a ScriptableObject loaded
 * lazily from Resources. Each field starts as a label string. While a field still holds its label,
 * the static getter returns a built-in ID instead and logs a warning once per run. Setters write
 * through the shared Instance, and only when the value changes. resetSettings turns fields that
 * hold a built-in ID back into their labels.
 */
using System;
using UnityEngine;

namespace ObraNor
{
	/**
	 * GS_AdMobHelper Settings Singleton
	 */


	public class GSAdMobSettings : ScriptableObject
	{
		const string gsSettingsAssetName = "GS_AdMobHelperSettings";
		const string gsSettingsPath = "GS_AdMobHelper/Resources";
		const string gsSettingsAssetExtension = ".asset";
		
		const string iOSExampleBAdIDLabel = "AdMob_IOS_Banner_AD_ID";
		const string iOSExampleIAdIDLabel = "AdMob_IOS_Interstitial_AD_ID";

		const string iOSExampleBAdID = "ca-app-pub-0000000000000000/0000000001";
		const string iOSExampleIAdID = "ca-app-pub-0000000000000000/0000000002";

		const string androidExampleBAdIDLabel = "AdMob_ANDROID_Banner_AD_ID";
		const string androidExampleIAdIDLabel = "AdMob_ANDROID_Interstitial_AD_ID";

		const string androidExampleBAdID = "ca-app-pub-0000000000000000/0000000003";
		const string androidExampleIAdID = "ca-app-pub-0000000000000000/0000000004";

		const string exampleCredentialsWarning = "You are using example Ad IDs Go to admob.com and replace them with your app's Ad IDs ! For Help, contact at: support@adhelper.example";
		static bool credentialsWarning = false;
		static GSAdMobSettings instance;

		/// <summary>
		/// Loads the asset by name from a Resources folder on first use. If none exists, an
		/// in-memory instance with the label defaults is used, and later reads go to it.
		/// </summary>
		static GSAdMobSettings Instance {
			get {
				if (instance == null) {
					instance = Resources.Load (gsSettingsAssetName) as GSAdMobSettings;
					if (instance == null) {
						// If not found, autocreate the asset object.
						instance = CreateInstance<GSAdMobSettings> ();
					}
				}
				return instance;
			}
		}

		[SerializeField]
		public string
			iOS_BannerAdID = iOSExampleBAdIDLabel;
		[SerializeField]
		public string
			iOS_InterstitialAdID = iOSExampleIAdIDLabel;

		[SerializeField]
		public string
			android_BannerAdID = androidExampleBAdIDLabel;
		[SerializeField]
		public string
			android_InterstitialAdID = androidExampleIAdIDLabel;




		/// <summary>
		/// An instance method, but it writes to the shared Instance, not to the object it is called
		/// on.
		/// </summary>
		public void SetIOS_BannerAdID (string id)
		{
			if (!Instance.iOS_BannerAdID.Equals (id)) {
				Instance.iOS_BannerAdID = id;
				DirtyEditor ();
			}
		}

		public static string GetIOS_BannerAdID ()
		{
			// A field still equal to its label counts as unset.
			if (Instance.iOS_BannerAdID.Equals (iOSExampleBAdIDLabel)) {
				CredentialsWarning ();
				return iOSExampleBAdID;
			}
			return Instance.iOS_BannerAdID;
		}

		//IOS_Interstitial
		public void SetIOS_InterstitialAdID (string id)
		{
			if (!Instance.iOS_InterstitialAdID.Equals (id)) {
				Instance.iOS_InterstitialAdID = id;
				DirtyEditor ();
			}
		}

		public static string GetIOS_InterstitialAdID ()
		{
			if (Instance.iOS_InterstitialAdID.Equals (iOSExampleIAdIDLabel)) {
				CredentialsWarning ();
				return iOSExampleIAdID;
			}
			return Instance.iOS_InterstitialAdID;
		}

		//Android BAnner
		public void SetAndroid_BannerAdID (string id)
		{
			if (!Instance.android_BannerAdID.Equals (id)) {
				Instance.android_BannerAdID = id;
				DirtyEditor ();
			}
		}

		public static string GetAndroid_BannerAdID ()
		{
			if (Instance.android_BannerAdID.Equals (androidExampleBAdIDLabel)) {
				CredentialsWarning ();
				return androidExampleBAdID;
			}
			return Instance.android_BannerAdID;
		}

		//Android Inter
		public void SetAndroid_InterstitialAdID (string id)
		{
			if (!Instance.android_InterstitialAdID.Equals (id)) {
				Instance.android_InterstitialAdID = id;
				DirtyEditor ();
			}
		}

		public static string GetAndroid_InterstitialAdID ()
		{
			if (Instance.android_InterstitialAdID.Equals (androidExampleIAdIDLabel)) {
				CredentialsWarning ();
				return androidExampleIAdID;
			}
			return Instance.android_InterstitialAdID;
		}




		static void DirtyEditor ()
		{
		}

		static void CredentialsWarning ()
		{
			// The static flag limits the warning to the first call in a run, whichever getter
			// makes it.
			if (!credentialsWarning) {
				credentialsWarning = true;
				Debug.LogWarning (exampleCredentialsWarning);
			}
		}

		/// <summary>
		/// Only fields that hold a built-in ID go back to their label; other values are kept.
		/// </summary>
		public static void resetSettings ()
		{
			if (Instance.iOS_BannerAdID.Equals (iOSExampleBAdID)) {
				Instance.SetIOS_BannerAdID (iOSExampleBAdIDLabel);
			}
			if (Instance.iOS_InterstitialAdID.Equals (iOSExampleIAdID)) {
				Instance.SetIOS_InterstitialAdID (iOSExampleIAdIDLabel);
			}
			if (Instance.android_BannerAdID.Equals (androidExampleBAdID)) {
				Instance.SetAndroid_BannerAdID (androidExampleBAdIDLabel);
			}
			if (Instance.android_InterstitialAdID.Equals (androidExampleIAdID)) {
				Instance.SetAndroid_InterstitialAdID (androidExampleIAdIDLabel);
			}
		}
	}

}

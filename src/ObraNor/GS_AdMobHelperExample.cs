/*
 * UI button handlers that forward caching, showing and hiding of ads to the GS_AdMobHelper
 * singleton and write a status message. They need the helper's Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObraNor
{
	public class GS_AdMobHelperExample : MonoBehaviour
	{
		public Text statusTxt;

		public void CacheInterstitial ()
		{
			GS_AdMobHelper.Instance.CacheInterstitial ();
			statusTxt.text = "Caching Interstitial";
		}

		public void ShowInterstitial ()
		{
			GS_AdMobHelper.Instance.ShowInterstitial ();
			statusTxt.text = "Now to Show Interstitial";
		}

		public void ShowBanner ()
		{
			GS_AdMobHelper.Instance.ShowBanner ();
			statusTxt.text = "Now Showing Banner";
		}

		public void HideBanner ()
		{
			GS_AdMobHelper.Instance.HideBanner ();
		}

		public void Support ()
		{
			GS_AdMobHelper.Instance.Support ();
		}
	
	}

}

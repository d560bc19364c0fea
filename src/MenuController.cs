/*
 * Drives the main menu. On start it initialises GameManager, counts and saves menu loads, and
 * starts music. On every tenth load it offers the premium bundle if that bundle can be bought.
 * PlayWorld animates the ball off screen and then loads the current world's scene. UpdateMusic and
 * the video-ad methods keep playback in line with GameManager's music setting.
 */
using UnityEngine;

using System.Collections;


public class MenuController : BaseController
{
	public VideoAdManager videoAdManager;
	public GameObject ball;

	private GameObject ballMesh;

	private void Awake ()
	{
		ballMesh = ball.transform.FindChild ("Ball").gameObject;	
	}

	private IEnumerator Start ()
	{
		GameManager.Initialize ();

		GameManager.menuLoaded++;
		StorageManager.PlayerPrefsSetInt (StorageManager.KeyMenuLoaded, GameManager.menuLoaded);
		StorageManager.Save ();

		Input.multiTouchEnabled = false;

		if (GameManager.levelMusic > 0) {
			FadeInMusic (1.0f);
		}

		yield return new WaitForSeconds (1f);

		if (GameManager.menuLoaded > 0 &&
		    GameManager.menuLoaded % 10 == 0 && IAPManager.IsProductPurchasable (IAPManager.productIdPremiumBundle)) {
			navigationManager.Navigate (CanvasPremium.Tag);
		}
	}

	public void PlayWorld ()
	{
		float time = 1.5f;
		// Rolls the ball to x -2 while the mesh makes two full turns, and loads the scene only
		// after the move completes; world 0 loads SceneWorld followed by 1.
		InAudioLeanTween.LeanTween.moveX (ball, -2.0f, time)
			.setEase (InAudioLeanTween.LeanTweenType.easeInOutSine)
				.setOnComplete (() => StartCoroutine(LoadScene (GameManager.SceneWorld + (GameManager.world + 1))));

		Vector3 angle = ballMesh.transform.eulerAngles;
		angle.z += 720;

		InAudioLeanTween.LeanTween.rotateLocal (ballMesh, angle, time)
			.setEase (InAudioLeanTween.LeanTweenType.easeInOutSine);

		StartCoroutine (FadeOutUI (1.0f));
	}

	public void UpdateMusic ()
	{
		// Music playing with music on adjusts the volume, playing with music off fades out, and
		// stopped with music on fades in.
		if (IsMusicPlaying ()) {
			if (GameManager.levelMusic > 0) {
				SetMusicVolume ();
			} else {
				FadeOutMusic (1.0f, GameManager.volumeMusic[GameManager.levelMusic]);
			}
		}else if (GameManager.levelMusic > 0) {
			FadeInMusic (1.0f);
		}
	}

	public bool IsAdAvailable ()
	{
		return videoAdManager.IsAdAvailable ();
	}
	

	public void PlayVideoAd ()
	{
		if (GameManager.levelMusic > 0 && IsMusicPlaying ()) {
			FadeOutMusic (1.0f, 0.0f);
		}
		// The handler unsubscribes itself when the video finishes, so handlers don't pile up
		// across plays.
		videoAdManager.OnVideoFinished += VideoAdManager_OnVideoFinished;
		videoAdManager.PlayVideoAd ();
	}
	
	private void VideoAdManager_OnVideoFinished ()
	{
		if (GameManager.levelMusic > 0) {
			FadeInMusic (1.0f);
		}
		
		navigationManager.canGoBack = true;
		videoAdManager.OnVideoFinished -= VideoAdManager_OnVideoFinished;
	}
}

/*
 * Runs a single level. It starts the music, loads the shared level scene additively and then hooks
 * the player's BallController events. Movement start and flag reach stamp startTime and endTime,
 * and their difference is the completion time. That time is saved through GameManager and
 * StorageManager and reported to GameMonitor with the jump and fall counts. On completion it
 * captures a cropped screenshot and later opens the rating or completion screen. It also pauses
 * play through Time.timeScale and plays video ads, restoring music and back navigation when each
 * ad ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameController : BaseController
{
	public string tutorialTitle;
	[TextArea(3,10)]
	public string tutorialTouch;
	[TextArea(3,10)]
	public string tutorialKeyboard;

	private VideoAdManager videoAdManager;

	private GameMonitor gameMonitor;
	
	private BallController ball;
	
	private CanvasScreenshot canvasScreenshot;
	private Texture2D screenshot;

	private float startTime;
	private float endTime;

	private int jumpCount;
	private int fallCount;
	private bool videoPlaying;

	private IEnumerator Start ()
	{
		Input.multiTouchEnabled = true;

		if (GameManager.levelMusic > 0) {
			FadeInMusic (1.0f);
		}

		BannerAdManager.CacheInterstitialAd ();

		// Everything below needs objects from the shared scene, so it runs only after the additive
		// load completes.
		yield return SceneManager.LoadSceneAsync (GameManager.SceneLevelShared, LoadSceneMode.Additive);

		// Loaded
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		ball = player.GetComponent<BallController> ();
		ball.OnMovementStarted += OnLevelStart;
		ball.OnFlagReached += OnLevelComplete;
		ball.OnJump += OnPlayerJump;
		ball.OnFall += OnPlayerFall;

		videoAdManager = FindObjectOfType<VideoAdManager> ();
		gameMonitor = FindObjectOfType<GameMonitor> ();
		canvasScreenshot = FindObjectOfType<CanvasScreenshot> ();

		if (navigationManager == null) {
			navigationManager = FindObjectOfType<NavigationManager> ();

			// Tutorial text is set only when navigationManager was found here rather than
			// assigned, and the touch or keyboard text is chosen by the ball's useTouch.
			if (!String.IsNullOrEmpty (tutorialTitle)) {
				CanvasGame canvasGame = navigationManager.navigationElements [0] as CanvasGame;
				canvasGame.SetTutorial (tutorialTitle, ball.useTouch ? tutorialTouch : tutorialKeyboard);
			}

			List<GameObject> objectHighs = new List<GameObject> ();
			for (int i = 0; i < navigationManager.navigationElements.Length; i++) {
				// Expects each navigation element's first grandchild to be its blur panel; only
				// objects named PanelBlur are passed to GraphicsManager.objectsHigh.
				GameObject panelBlur = navigationManager.navigationElements [i].transform.GetChild (0).GetChild (0).gameObject;
				if (panelBlur.name == "PanelBlur") {
					objectHighs.Add (panelBlur);
				}
			}
			GraphicsManager graphicsManager = Camera.main.GetComponent<GraphicsManager> ();
			graphicsManager.objectsHigh = objectHighs.ToArray ();
			graphicsManager.UpdateGraphics ();
		}
	}

	/// <summary>
	/// Leaving the level swaps the banner for the interstitial cached in Start.
	/// </summary>
	private void OnDestroy ()
	{
		BannerAdManager.HideBannerAd ();
		BannerAdManager.ShowInterstitialAd ();

		if (ball != null) {
			ball.OnMovementStarted -= OnLevelStart;
			ball.OnFlagReached -= OnLevelComplete;
			ball.OnJump -= OnPlayerJump;
			ball.OnFall -= OnPlayerFall;
		}
	}

	private void OnLevelStart ()
	{
		startTime = Time.time;
	}

	private void OnLevelComplete (Vector3 flagPosition)
	{
		endTime = Time.time;

		int crystals = GetCollectedCrystals ();
		float time = GetTimeToCompletion ();

		GameManager.SetLevelDetails (GameManager.level, crystals, time);
		GameManager.levelsCompleted++;

		StorageManager.PlayerPrefsSetInt (StorageManager.KeyLevelsCompleted, GameManager.levelsCompleted);
		StorageManager.Save ();

		gameMonitor.ReportLevelCompleted (crystals, time, fallCount, jumpCount);

		// Passes the 1-based level number and whole seconds, so a time of 42.8 s is shown as 42,
		// next to this level's stored time.
		StartCoroutine (DelayedScreenCapture (flagPosition, GameManager.level + 1, Mathf.FloorToInt (time), Mathf.FloorToInt (GameManager.levelData [GameManager.level].time), crystals));
		StartCoroutine (ShowCompletionUI (2.5f));

		BannerAdManager.ShowBannerAd ();
	}

	private void OnPlayerJump ()
	{
		jumpCount++;
	}

	private void OnPlayerFall (Vector3 position, float rotation)
	{
		fallCount++;

		float time = GetElapsedTime ();
		gameMonitor.ReportPlayerFall (position, time, rotation);
	}

	/// <summary>
	/// Unsubscribes itself, so repeated PlayVideoAd calls don't stack handlers.
	/// </summary>
	private void VideoAdManager_OnVideoFinished ()
	{
		if (GameManager.levelMusic > 0) {
			FadeInMusic (1.0f);
		}
		navigationManager.canGoBack = true;
		videoPlaying = false;
		videoAdManager.OnVideoFinished -= VideoAdManager_OnVideoFinished;
	}

	public bool IsAdAvailable ()
	{
		return videoAdManager.IsAdAvailable ();
	}

	public bool IsVideoPlaying ()
	{
		return videoPlaying;
	}

	public void PlayVideoAd ()
	{
		if (GameManager.levelMusic > 0 && IsMusicPlaying ()) {
			FadeOutMusic (1.0f, 0.0f);
		}

		videoPlaying = true;

		videoAdManager.OnVideoFinished += VideoAdManager_OnVideoFinished;
		videoAdManager.PlayVideoAd ();
	}
	
	/// <summary>
	/// The ball is told first, and the 0.25 s wait runs before timeScale drops to 0. WaitForSeconds
	/// uses scaled time, so it would never end once time is frozen.
	/// </summary>
	public IEnumerator Pause ()
	{
		ball.OnPause ();

		yield return new WaitForSeconds (.25f);
	
		Time.timeScale = 0f;

		BannerAdManager.ShowBannerAd ();
	}
	
	public IEnumerator Resume ()
	{
		BannerAdManager.HideBannerAd ();

		// Time is restored before the wait for the same reason; only then does the ball resume.
		Time.timeScale = 1f;

		yield return new WaitForSeconds (.25f);

		ball.OnResume ();
	}

	private IEnumerator DelayedScreenCapture (Vector3 flagPosition, int level, int seconds, int best, int crystals)
	{
		yield return new WaitForSeconds (0.25f);
		
		CaptureScreenshot (flagPosition, level, seconds, best, crystals);
	}

	private IEnumerator ShowCompletionUI (float delay)
	{
		yield return new WaitForSeconds (delay);
	
		// Offers rating on every fifth completed level until rated: 10 completions open the rating
		// screen, 11 the completion screen.
		if (!GameManager.rated && GameManager.levelsCompleted > 0 && GameManager.levelsCompleted % 5 == 0) {
			navigationManager.Navigate (CanvasRating.Tag);
		} else {
			navigationManager.Navigate (CanvasComplete.Tag);
		}
	}
	
	public int GetCollectedCrystals ()
	{
		return ball.GetCollectedCrystals ();
	}
	
	public float GetTimeToCompletion ()
	{
		return endTime - startTime;
	}

	/// <summary>
	/// Non-zero only while a run is in progress: it returns 0 before movement starts and after the
	/// flag sets endTime.
	/// </summary>
	public float GetElapsedTime ()
	{
		if (startTime > 0 && endTime <= 0) {
			return Time.time - startTime;
		}
		return 0;
	}
	
	public Texture2D GetScreenshot ()
	{
		return screenshot;
	}

	/// <summary>
	/// The overlay canvas is shown only around the single camera render, so it appears in the
	/// captured frame alone.
	/// </summary>
	private void CaptureScreenshot (Vector3 flagPosition, int level, int seconds, int best, int crystals)
	{
		try {
			int scrWidth = Screen.width;
			int scrHeight = Screen.height;
			
			Camera cam = Camera.main;

			canvasScreenshot.Show (flagPosition, level, seconds, best, crystals);

			RenderTexture rTex = new RenderTexture (scrWidth, scrHeight, 24);
			cam.targetTexture = rTex;
			cam.Render ();

			canvasScreenshot.Hide ();

			// The square crop side is half the screen height but at least 256: on a 1920x1080
			// screen it is 540, with a half-size of 270.
			int squareDimension = Mathf.Max (256, Screen.height / 2);
			int texWidth = squareDimension;
			int texWidthHalf = texWidth / 2;
			int texHeight = squareDimension;
			int texHeightHalf = texHeight / 2;

			screenshot = new Texture2D (texWidth, texHeight, TextureFormat.RGB24, false);

			float left = 0.0f;
			float bottom = 0.0f;
			// Centres the crop on a point 1.5 units below the flag and clamps it to the screen.
			// With flag x at 1800 on a 1920-wide screen, 1800 is past 1920-270, so left becomes
			// 1920-540=1380.
			Vector2 flagPoint = cam.WorldToScreenPoint (flagPosition - 1.5f * Vector3.up);
			if (flagPoint.x > texWidthHalf && flagPoint.x < scrWidth - texWidthHalf) {
				left = flagPoint.x - texWidthHalf;
			} else if (flagPoint.x <= texWidthHalf) {
				left = 0;
			} else {
				left = scrWidth - texWidth;
			}

			if (flagPoint.y > texHeightHalf && flagPoint.y < scrHeight - texHeightHalf) {
				bottom = flagPoint.y - texHeightHalf;
			} else if (flagPoint.y <= texHeightHalf) {
				bottom = 0;
			} else {
				bottom = scrHeight - squareDimension;
			}
			// Get Screenshot
			RenderTexture.active = rTex;
			// ReadPixels copies from RenderTexture.active, so the render texture is made active
			// first.
			screenshot.ReadPixels (new Rect (left, bottom, texWidth, texHeight), 0, 0, false);
			screenshot.Apply ();
			// Scale image down to save in an efficient maner
			if (texWidth > 256) {
				TextureScale.Bilinear (screenshot, 256, 256);
			}

			// Complete
			cam.targetTexture = null;
			RenderTexture.active = null;
			Destroy (rTex);

		} catch (Exception e) {
			screenshot = null;
		}

	}
}

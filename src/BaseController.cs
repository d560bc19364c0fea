/*
 * Base for scene controllers, holding shared music and scene-transition helpers. Every music call
 * returns early when no backgroundMusic group is assigned. Playback and volume changes take their
 * level from GameManager.volumeMusic indexed by GameManager.levelMusic. LoadScene fades the screen
 * and music together before switching scenes, and FadeOutUI fades the navigation canvas;
 * subclasses start both as coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class BaseController : MonoBehaviour
{
	public InMusicGroup backgroundMusic;
	public NavigationManager navigationManager;

	public void FadeInMusic (float duration)
	{
		if (backgroundMusic == null) {
			return;
		}
		InAudio.Music.PlayWithFadeIn(backgroundMusic,
		                             GameManager.volumeMusic[GameManager.levelMusic], 
		                             duration,
		                             InAudioLeanTween.LeanTweenType.easeInOutQuad);
	}

	public void FadeOutMusic (float duration, float targetVolume)
	{
		if (backgroundMusic == null) {
			return;
		}
		InAudio.Music.FadeAndStop(backgroundMusic, targetVolume, duration, InAudioLeanTween.LeanTweenType.easeInOutQuad);
	}

	public void SetMusicVolume ()
	{
		if (backgroundMusic == null) {
			return;
		}
		InAudio.Music.SetVolume(backgroundMusic, GameManager.volumeMusic[GameManager.levelMusic]);
	}

	public bool IsMusicPlaying ()
	{
		if (backgroundMusic == null) {
			return false;
		}
		return InAudio.Music.IsPlaying(backgroundMusic);
	}

	/// <summary>
	/// Needs a main camera with a ScreenColorTransition. Music fades to zero over the same duration
	/// as the screen, so both finish before the scene is replaced.
	/// </summary>
	public IEnumerator LoadScene (string sceneName)
	{
		ScreenColorTransition screenColor = Camera.main.GetComponent<ScreenColorTransition> ();
		screenColor.BeginFadeOut ();

		if (GameManager.levelMusic > 0 && IsMusicPlaying ()) {
			FadeOutMusic (screenColor.duration, 0);
		}

		yield return new WaitForSeconds (screenColor.duration);
		
		SceneManager.LoadScene (sceneName);
	}

	public IEnumerator FadeOutUI (float duration)
	{
		CanvasGroup canvasGroup = navigationManager.GetComponent<CanvasGroup> ();
		// Input is blocked before the fade starts, so half-faded controls can't be pressed.
		canvasGroup.blocksRaycasts = false;

		float alphaFrom = 1.0f;
		float alphaTo = 0.0f;
		float t = 0.0f;
		while (t < duration) {
			// t is divided by duration, so alpha falls evenly over the whole duration.
			canvasGroup.alpha = Mathf.Lerp (alphaFrom, alphaTo, t / duration);
			yield return new WaitForEndOfFrame ();

			t += Time.deltaTime;
		}
		// Set outright because the loop stops before t/duration reaches 1. With a duration of 0
		// the loop is skipped and the canvas is hidden at once.
		canvasGroup.alpha = alphaTo;
	}
}

/*
 * Sets up GameManager and the tween engines. A returning player goes straight to the menu. On
 * first launch it shows the title screen for waitTime seconds, saves the launched flag and fades
 * into the first level.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleController : BaseController
{
	public float waitTime = 7f;

	private void Start ()
	{
		GameManager.Initialize ();

		DOTween.Init (true, true, LogBehaviour.ErrorsOnly).SetCapacity (128, 8);
		InAudioLeanTween.LeanTween.init (128);

		if (!GameManager.launched) {
			StartCoroutine (LoadTutorial ());
		} else {
			LoadMenu ();
		}
	}

	private IEnumerator LoadTutorial ()
	{
		navigationManager.Navigate (CanvasTitle.Tag);

		yield return new WaitForSeconds (waitTime);

		GameManager.launched = true;
		StorageManager.PlayerPrefsSetBool (StorageManager.KeyLaunched, GameManager.launched);
		StorageManager.Save ();

		StartCoroutine (FadeOutUI (1.0f));

		StartCoroutine (LoadScene (GameManager.SceneLevel + 1));
	}

	private void LoadMenu ()
	{
		SceneManager.LoadScene (GameManager.SceneMenu);
	}
}

/*
 * Repeatedly spawns chosenEffect at this object's position and rotation, destroying each copy
 * after loopTimeLimit seconds before spawning the next.
 */
using UnityEngine;
using System.Collections;

public class loopScript : MonoBehaviour {
	
	public GameObject chosenEffect;
	public float loopTimeLimit = 2f;
	
	void Start () { PlayEffect(); }
	
	public void PlayEffect() {
		
		StartCoroutine("EffectLoop");
		
	}
	
	IEnumerator EffectLoop() {
		
		GameObject effectPlayer;
		
		effectPlayer = Instantiate(chosenEffect,transform.position,transform.rotation) as GameObject;
		
		yield return new WaitForSeconds(loopTimeLimit);
		
		Destroy(effectPlayer);
		
		PlayEffect();
	}
}

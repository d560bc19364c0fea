using UnityEngine;

public class lightScript : MonoBehaviour {

	private bool Impact;

	public float Sqr;

	void Start (){ 
		Impact = true;
		gameObject.GetComponent<Light> ().intensity = 7;
		// Sqr is the starting intensity squared with its sign kept, so an intensity of 7 gives 49.
		Sqr = gameObject.GetComponent<Light> ().intensity * gameObject.GetComponent<Light> ().intensity *
              (gameObject.GetComponent<Light> ().intensity < 0 ? -1 : 1);
	}

	void Update () {

		if (Impact)
		{
			// Fades Sqr * 0.36 a second, so an intensity of 7 is gone in about 0.4 s at any frame rate.
			gameObject.GetComponent<Light>().intensity -= Time.deltaTime * Sqr * 0.36f;
			
			// The whole GameObject is destroyed, not just the light, once intensity reaches zero.
			if(gameObject.GetComponent<Light>().intensity <= 0 ){
				
				Destroy (gameObject);
			}
			
		}
	}  
}

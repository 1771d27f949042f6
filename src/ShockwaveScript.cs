/*
 * Eases scale from 0.1 toward the original, closing 10% of the gap each physics step, and destroys
 * the object after 15 steps.
 */
using UnityEngine;

public class ShockwaveScript : MonoBehaviour {
	Vector3 targetScale;
	int life = 15;
	// Use this for initialization
	void Start () {
		targetScale = transform.localScale;
		transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);	
	}

	void FixedUpdate() {
		life--;
		transform.localScale -= (transform.localScale - targetScale)*0.1f;	
		if (life == 0) {
			Destroy (gameObject);		
		}
	}
}

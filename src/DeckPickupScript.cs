/*
 * Counts wait down once per physics step and shows a bar whose width is the remaining fraction of
 * MasterScript's pickupDelay. The bar is hidden once wait reaches zero.
 */
using UnityEngine;

public class DeckPickupScript : MonoBehaviour {
	
	public int wait;
	private TextMesh messageText;
	private GameObject waitBar;
	private GameObject waitBarPlane;
	
	// Use this for initialization
	void Start () {
		waitBar = transform.Find("WaitBar").gameObject;
		waitBarPlane = waitBar.transform.Find("Plane").gameObject;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
		if (wait > 0) {
			wait--;
			waitBarPlane.renderer.enabled = true;
			int waitMax = GameObject.Find("_MasterObj").GetComponent<MasterScript>().pickupDelay;
			// With pickupDelay 50 and wait 25, the decrement leaves 24, so the width is 0.48.
			waitBar.transform.localScale = new Vector3((float)wait/waitMax, 1.0f, 1.0f);
			

		} else {
			waitBarPlane.renderer.enabled = false;
		}
	}
}

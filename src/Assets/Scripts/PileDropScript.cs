/*
 * Removes this object at startup unless the master object's gameStyle is "CARD".
 */
using UnityEngine;

public class PileDropScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (GameObject.Find ("_MasterObj").GetComponent<MasterScript>().gameStyle != "CARD") {
			Destroy (gameObject);
		}
	}
}

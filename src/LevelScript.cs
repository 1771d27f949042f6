using UnityEngine;

public class LevelScript : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
		// Tells the master object the level is loaded once this starts.
		GameObject.Find("_MasterObj").GetComponent<MasterScript>().levelLoaded = true;
	}

}

using UnityEngine;

public class ShadowText : MonoBehaviour {
	public GameObject target;
	private TextMesh targetText;
	private TextMesh thisText;

	// Use this for initialization
	void Start () {
		targetText = target.GetComponent<TextMesh> ();
		thisText = GetComponent<TextMesh> ();
	
	}
	
	// Update is called once per frame
	void Update () {
		// Copies the target's text every frame; the target needs a TextMesh.
		thisText.text = targetText.text;
	}
}

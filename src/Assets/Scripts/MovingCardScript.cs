/*
 * Flies a card from a slightly jittered start point to targetObj along a random sideways arc,
 * spinning it each physics step, and destroys it once progress passes 1.
 */
using UnityEngine;

public class MovingCardScript : MonoBehaviour {
	public GameObject targetObj;
	
	private Vector3 startPoint;
	private float distancey;
	
	private Vector3 curveDirection;

	// Use this for initialization
	void Start () {
		startPoint = transform.position + new Vector3 (Random.Range (0.4f, -0.4f), Random.Range (0.4f, -0.4f), Random.Range (0.2f, -0.2f));
		curveDirection = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (0f, -1f));
		curveDirection.Normalize ();
		curveDirection *= 3;
		curveDirection += Vector3.forward * -2;
	}
	
	void FixedUpdate () {
		transform.Rotate (0, 10, 0);
	
		distancey += 0.03f;
		transform.position = startPoint + (targetObj.transform.position - startPoint) * distancey;
		// The sine bulge is zero at both ends and peaks mid-flight: at progress 0.5 the offset is
		// the full curveDirection.
		transform.position += curveDirection * Mathf.Sin (distancey * Mathf.PI);
		if (distancey > 1) {
			Destroy (gameObject);
		}
	}
}

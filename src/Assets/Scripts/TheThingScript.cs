using UnityEngine;

// the Thing of the Feed the Thing game: it follows the avatar that has it, at its own depth
public class TheThingScript : MonoBehaviour {
	public GameObject thingOwner;

	void FixedUpdate () {
		if (thingOwner != null) {
			transform.position = new Vector3(thingOwner.transform.position.x, thingOwner.transform.position.y, transform.position.z);
		}
	}
}

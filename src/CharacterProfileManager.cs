/*
 * Builds the profile array from the preset originals first, then from the CharacterProfile on each
 * child of this object. RebuildProfiles can be called again to pick up children added later.
 */
using UnityEngine;

public class CharacterProfileManager : MonoBehaviour {
	public CharacterProfile[] profiles;
	public GameObject[] originals;
	
	// Use this for initialization
	void Start () {
		GameObject newGO = new GameObject();
		newGO.name = "_Characters(presets)";
		profiles = new CharacterProfile[originals.Length];
		
		for (int i=0; i<originals.Length; i++) {
			profiles[i] = originals[i].GetComponent<CharacterProfile>();
			// Moving the originals under a separate holder keeps them out of this object's
			// children, which RebuildProfiles counts separately.
			originals[i].transform.parent = newGO.transform;
		}
		RebuildProfiles();
	}
	
	public void RebuildProfiles() {
		profiles = new CharacterProfile[transform.childCount + originals.Length];
		
		//fill in "originals" profiles, store which index we're on
		int index = 0;
		for (int i=0; i<originals.Length; i++) {
			profiles[i] = originals[i].GetComponent<CharacterProfile>();
			index = i;
		}
		index = originals.Length;
		
		foreach(Transform child in transform) {
			profiles[index] = child.gameObject.GetComponent<CharacterProfile>();
			index++;
		}
	}
}

/*
 * Drives a chain of child bones under this object as a hanging rope. Start follows the chain of
 * children without a SkinnedMeshRenderer, sizes the arrays, and wraps each bone in a new pivot
 * object under a root pivot. FixedUpdate moves the simulated positions by per-link forces, pulls
 * each link back to its rest length from its parent, and adds gravity and a gel push that fades
 * down the chain. LateUpdate copies those positions onto the pivots and aims each one at its
 * parent.
 */
using UnityEngine;

public class RibbonMeshScriptAlways : MonoBehaviour {
	GameObject rootBoneObject;
	GameObject[] ropeLinksArray;
	GameObject[] bonesArray;
	Vector3[] positionArray;
	Vector3[] ribbonForces;
	float[] linkLengths;
	private int numLinks = 10;
	public float linkGravity = 0.015f;
	public float maxForceStrength = 0.5f;

	Vector3 worldUp = Vector3.up;

	public Vector3 hairGelDir     = new Vector3(0, 0, 0);
	public float   hairGelStrength = 0.05f;
	public float   hairGelInfluence = 0.4f;

	void Start () {
		rootBoneObject = gameObject;
		maxForceStrength *= 1.6f;

		hairGelDir.Normalize ();
		// Counts the root itself; the walk below adds one per child without a renderer.
		numLinks = 1;

		bool goon = true;
		Transform thisTransform = rootBoneObject.transform;
		while (goon) {
			int foundBone = 0;
			foreach (Transform target in thisTransform) {
				if (target.GetComponent<SkinnedMeshRenderer> () == null) {
					foundBone++;
					thisTransform = target;
					numLinks++;
				}
			}
			if(foundBone == 0){
				goon = false;
			}
		}

		bonesArray = new GameObject[numLinks];
		positionArray = new Vector3[numLinks];
		ribbonForces = new Vector3[numLinks];
		linkLengths = new float[numLinks];

		bonesArray [0] = rootBoneObject;
		int i = 1;
		goon = true;
		thisTransform = rootBoneObject.transform;
		while (goon) {
			int foundBone = 0;
			foreach (Transform target in thisTransform) {
				if (target.GetComponent<SkinnedMeshRenderer> () == null) {
					foundBone++;
					bonesArray[i] = target.gameObject;
					positionArray[i] = bonesArray[i].transform.position;
					thisTransform = target;
					i++;
				}
			}
			if(foundBone == 0){
				goon = false;
			}
		}

		ropeLinksArray = new GameObject[numLinks];

		ropeLinksArray[0] = new GameObject();
		ropeLinksArray[0].transform.position = bonesArray[0].transform.position;
		ropeLinksArray[0].transform.LookAt(bonesArray[1].transform.position); 
		// Turns the root pivot to face away from the first bone.
		ropeLinksArray[0].transform.LookAt(ropeLinksArray[0].transform.position-ropeLinksArray[0].transform.forward);
		ropeLinksArray[0].transform.parent = this.transform.parent;
		// Parents this object under the root pivot so it follows that pivot.
		this.transform.parent = ropeLinksArray[0].transform;
		
		for(int jj = 1; jj < bonesArray.Length; jj++) {
			ropeLinksArray[jj] = new GameObject();
			ropeLinksArray[jj].transform.position = bonesArray[jj].transform.position;
			ropeLinksArray[jj].transform.LookAt(bonesArray[jj-1].transform.position); 
			ropeLinksArray[jj].transform.parent = ropeLinksArray[0].transform;
			// Each bone follows its pivot, which LateUpdate repositions.
			bonesArray[jj].transform.parent = ropeLinksArray[jj].transform;
		}
		
		for(int jj = 1; jj < bonesArray.Length; jj++) {
			linkLengths[jj] = Vector3.Distance(ropeLinksArray[jj].transform.position, ropeLinksArray[jj-1].transform.position);
		}

	}

	void FixedUpdate() {
		float tempHairGelStrength = hairGelStrength;
		positionArray[0] = ropeLinksArray[0].transform.position;

		for(int i = 1; i < ropeLinksArray.Length; i++) {
			positionArray[i] += ribbonForces[i];
			// Example: with rest length 1 and a parent distance of 1.5, the link snaps back by 0.5
			// and its force gains 0.4 toward the parent.
			if(Vector3.Distance(positionArray[i-1], positionArray[i]) > linkLengths[i]){
				Vector3 tempPosition = positionArray[i];
				Vector3 diff = positionArray[i]-positionArray[i-1];
				diff.Normalize();
				positionArray[i] = positionArray[i-1] + diff*linkLengths[i];
				ribbonForces[i] += (positionArray[i]-tempPosition)*0.8f;
			}
			// Damping by 0.9 keeps forces from building up, and the clamp below caps each one at
			// maxForceStrength.
			ribbonForces[i] *= 0.9f;
			ribbonForces[i] += worldUp*(-linkGravity);

			Vector3 hairGel =
					-ropeLinksArray[0].transform.right * hairGelDir.x
					- ropeLinksArray[0].transform.up * hairGelDir.y
					- ropeLinksArray[0].transform.forward * hairGelDir.z;
			hairGel.Normalize ();
			ribbonForces [i] += hairGel * tempHairGelStrength;

			if(ribbonForces[i].magnitude > maxForceStrength) { 
				ribbonForces[i].Normalize();
				ribbonForces[i] *= maxForceStrength;
			}

			// With the defaults, links 1 to 3 get gel strengths of 0.05, 0.02 and 0.008.
			tempHairGelStrength *= hairGelInfluence;
		}
		
	}
	
	// Update is called once per frame
	void LateUpdate () {	
		for(int i = 1; i < ropeLinksArray.Length; i++) {
			ropeLinksArray[i].transform.position = positionArray[i];
			// Using the parent's up vector keeps each pivot's roll in line with the one before it.
			ropeLinksArray[i].transform.LookAt(positionArray[i-1], ropeLinksArray[i-1].transform.up);
		}
	}
}

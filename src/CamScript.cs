/*
 * Keeps an array of avatar objects and moves the camera each physics step toward the centre of
 * their bounding box. It also backs the camera off along z far enough to frame their spread.
 * AddAvatar and RemoveAvatar replace the array with a copy that is one entry longer or shorter.
 */
using UnityEngine;

public class CamScript : MonoBehaviour {
	
	public GameObject[] avatars;
	
	
	// Use this for initialization
	void Start () {
	
	}

	public void AddAvatar(GameObject newAvvie) {
		GameObject[] tempArray = new GameObject[avatars.Length+1];
		
		for (int i=0; i<avatars.Length; i++) {
			tempArray[i] = avatars[i];
		}
		
		tempArray[avatars.Length] = newAvvie;
		
		avatars = new GameObject[tempArray.Length];
		
		for (int i=0; i<avatars.Length; i++) {
			avatars[i] = tempArray[i];
		}
		
	}
	public void RemoveAvatar(GameObject oldAvvie) {
		
		bool isAvatarHere = false;	
		for (int i=0; i<avatars.Length; i++) {
			if (avatars[i] == oldAvvie) {
				isAvatarHere = true;
			}
		}

		if (isAvatarHere) {
			// Entries before the match keep their index, and entries after it shift down by one.
			GameObject[] tempArray = new GameObject[avatars.Length-1];
		
			bool hasAvatarRemoved = false;	
			for (int i=0; i<avatars.Length; i++) {
				if (avatars[i] == oldAvvie) {
					hasAvatarRemoved = true;
				} else if (!hasAvatarRemoved) {
					tempArray[i] = avatars[i];
				} else {
					tempArray[i-1] = avatars[i];
				}
			}

			avatars = new GameObject[tempArray.Length];
			
			for (int i=0; i<avatars.Length; i++) {
				avatars[i] = tempArray[i];
			}
		}
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
		float left = 9999;
		float right = -9999;
		float top = -9999;
		float bottom = 9999;
		
		if (avatars.Length == 1) {
			left = 0;
			right = 0;
			top = 0;
			bottom = 0;
		}
		

		for (int i=0; i<avatars.Length; i++) {
			//find left-most avatar
			if (avatars[i].transform.position.x < left) {left = avatars[i].transform.position.x; } 
			if (avatars[i].transform.position.x > right) {right = avatars[i].transform.position.x; } 
			if (avatars[i].transform.position.y < bottom) {bottom = avatars[i].transform.position.y; }
			if (avatars[i].transform.position.y > top) {top = avatars[i].transform.position.y; } 
		}
		
		Vector3 centre = new Vector3(0, 0, 0);
		centre.x = right - (right - left)*0.5f;
		centre.y = top - (top - bottom)*0.5f;
		
		float yDiff = top - bottom;
		float xDiff = right - left;
		// The distance is the larger of the x span and 1.5 times the y span, at least 8, plus 1.5.
		// For x from -4 to 6 and y from 0 to 2, that gives 10, then 11.5.
		float targetNum = xDiff;
		if (yDiff*1.5f > targetNum) { targetNum = yDiff*1.5f; }
		if (targetNum < 8) { targetNum = 8; }
		
		targetNum += 1.5f;
		
		Vector3 oldPos = transform.position;
		transform.position = centre + new Vector3(0, 0, 0-targetNum);
		
		// Moving 30% of the remaining gap each step eases the camera into place instead of
		// snapping it there.
		transform.position = Vector3.Lerp(oldPos, transform.position, 0.3f);
		
	}

}

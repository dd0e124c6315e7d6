/*
 * Holds tracking state shared between scripts: the AR event handler sets isTracking and calls
 * getTargetID, and MenuHandler reads isTracking. Known image names map to 1 to 3 and any other
 * name to 0.
 */
using UnityEngine;

public class Tracking : MonoBehaviour {

	// The boolean variable used to check tracking status. If istracking==true means tracking is in progress.
	public bool isTracking; 

	// The variable used to hold current tracking image's number. 
	public int TargetID; 

	void Start () {
	}

	// Set TargetID based on the image name.
	public void getTargetID(string name){
		switch (name) {

		case ("img_apple"):
			TargetID = 1;
			break;

		case ("img_fish"):
			TargetID = 2;
			break;

		case ("img_berry"):
			TargetID = 3;
			break;

		default:
			TargetID = 0;
			break;
		}
	}
}

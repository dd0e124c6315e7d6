/*
 * While isShake is set, swings the bush back and forth around the vertical axis and stops after
 * MAX_SHAKE direction changes. Each finished shake widens the limits by 4 and doubles the step, so
 * the next shake is larger, until Reset restores the defaults.
 */
using UnityEngine;

public class ShakeBush : MonoBehaviour {

	// Shaking status flag.
	public bool isShake;

	// Shaking properities for left/right shaking when applying a force to bush.
	private int MAXMIN_INCREMENT = 4;
	private int MaxRotation = 6;
	private int MinRotation = -6;
	private float X_INCREMENT = 2;
	private int MAX_SHAKE = 5;

	private int shakeTime;
	private float deltaX;
	private int shakeCount;

	void Start () {
		isShake = false;
		deltaX = 0;
	}

	void Update () {
		if (isShake) {
			if(shakeCount < MAX_SHAKE) {
				Rotate(MaxRotation, MinRotation);
				transform.rotation = Quaternion.AngleAxis(transform.rotation.x + deltaX, Vector3.up);
			}
			else {
				isShake = false;
				shakeCount = 0;
				MaxRotation += MAXMIN_INCREMENT;
				MinRotation -= MAXMIN_INCREMENT;
				X_INCREMENT *= 2;				// rotation increases the bush shakes
			}
		}
	}

	// Rotate left and right and make the bush shake for MAX_SHAKE distance and time.
	private void Rotate(int max, int min) {
		// Example with defaults: deltaX climbs 2, 4, 6, 8, then, being past 6, the step flips to
		// -2 and one swing is counted.
		if (deltaX > max || deltaX < min) {
			X_INCREMENT *= -1;
			shakeCount++;
		}
		if (shakeCount == MAX_SHAKE)
		{
			deltaX = 0;
		}
		deltaX += X_INCREMENT; 
	
	}

	// Reset the bush status.
	public void Reset(){
		isShake = false;
		deltaX = 0;
		shakeCount = 0;
		MaxRotation = 6;
		MinRotation = -6;
		X_INCREMENT = 2;
	}
}

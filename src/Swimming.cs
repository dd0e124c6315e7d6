/*
 * Each frame sets a turn about the vertical axis that grows by increment degrees.
 */
using UnityEngine;

public class Swimming : MonoBehaviour {

	private int angle; 
	public int increment = 1;

	void Update () {
		angle += increment;
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.up);
	}

}

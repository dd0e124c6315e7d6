/*
 * Each frame sets a turn about the vertical axis that grows by increment degrees.
 */
using UnityEngine;

public class Swimming : MonoBehaviour {

	private int c; 
	public int increment = 1;

	void Update () {
		c += increment;
		transform.rotation = Quaternion.AngleAxis (c, Vector3.up);
	}

}

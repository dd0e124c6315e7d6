/*
 * Turns the object one degree per frame about three local axes.
 */
using UnityEngine;

public class Spinning : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
		transform.Rotate (Vector3.back, 1.0f);
		transform.Rotate (Vector3.up, 1.0f);
		transform.Rotate (Vector3.left, 1.0f);
	}
}

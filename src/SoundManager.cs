/*
 * Plays one of three clips by exact name ("Yay", "Touch", "Bush") at the position the
 * Camera-tagged object had at Start; any other name plays nothing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public Vector3 point;
	public AudioClip yay;
	public AudioClip touch;
	public AudioClip bush;
	private GameObject camera;

	void Start () {
		camera = GameObject.FindGameObjectWithTag ("Camera");
		point = camera.transform.position;
	}

	// Play a audio from a AudioClip.
	public void Play (string name) {
		if (name == "Yay") {
			AudioSource.PlayClipAtPoint (yay, point);
		}
		if (name == "Touch") {
			AudioSource.PlayClipAtPoint (touch, point);
		}
		if (name == "Bush") {
			AudioSource.PlayClipAtPoint (bush, point);
		}
	}
}

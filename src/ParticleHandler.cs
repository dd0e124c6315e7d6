/*
 * Lets other code call Simulate to restart this GameObject's ParticleSystem at time zero.
 */
using UnityEngine;

public class ParticleHandler : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}

	// Function for forcing the particle system to update to its initial game state.
	public void Simulate () {
		gameObject.GetComponent<ParticleSystem>().Simulate(0);
	}
}

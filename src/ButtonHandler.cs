/*
 * Passes a UI button press to the object tagged SceneManager: it plays the touch sound, then hands
 * index n to MenuHandler.updateUI.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour {

    private GameObject sceneManager;

	// Use this for initialization
	void Start () {
        sceneManager = GameObject.FindGameObjectWithTag("SceneManager");
	}

    public void getButton(int n){
        sceneManager.GetComponent<SoundManager>().Play("Touch");
        sceneManager.GetComponent<MenuHandler>().updateUI(n);
    }

}

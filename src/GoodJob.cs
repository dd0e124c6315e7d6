/*
 * Shows a "good job" image just below screen centre. Once isAnimation is set, it rises faster each
 * frame and fades by 0.008 alpha a frame, stopping after about 125 frames. Reset returns it to the
 * start, fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodJob : MonoBehaviour {

    public bool isAnimation;
    float elapsedTime;
    Vector3 initPosition = new Vector3(Screen.width/2, (Screen.height/2) - 50, 0);
    Vector3 endPosition = new Vector3(Screen.width / 2, Screen.height, 0);
    float alpha = 1f;

	void Start () {
        transform.position = initPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (isAnimation){
            elapsedTime += Time.deltaTime;
            alpha -= 0.008f;

            // The step is the accumulated time, so each frame moves further than the last and the
            // rise speeds up.
            transform.Translate(0, elapsedTime, 0);
            transform.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
            // The fade stops once alpha reaches 0, but the object stays active and invisible until
            // Reset.
            if (alpha <= 0){
                isAnimation=false;
            }
        }
	}

    public void Reset()
    {
        transform.position = initPosition;
        isAnimation=false;
        elapsedTime = 0;
        alpha = 1f;
        transform.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
    }
}

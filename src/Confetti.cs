using UnityEngine;

public class Confetti : MonoBehaviour {

    int count;
    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        // Update only runs while the object is active, so this check always passes; the counter
        // advances only while confetti is showing.
        if (gameObject.activeSelf)
        {
            count++;
            // Counts frames, not seconds: confetti hides on the 301st frame, about five seconds at
            // 60 fps.
            if (count > 300)
            {
                count = 0;
                gameObject.SetActive(false);
            }
        }
	}

    public void Active()
    {
        count = 0;
        gameObject.SetActive(true);
    }
}

/*
 * Bobs the object up and down. y swings between about -0.05 and 0.05 in steps of 0.005, and each
 * frame's y is added to the current height.
 */
using UnityEngine;
using Vuforia;

public class Arrow : MonoBehaviour {

    public float y;
    private int increment = 1;

    void Start()
    {
        
    }

    void Update()
    {
        // Once y leaves ±0.05, the step sign flips. y can overshoot by one step before it turns
        // back.
        if (y > 0.05 || y < -0.05)
        {
            increment *= -1;
        }
        y += increment * 0.005f;
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + y, this.transform.position.z);
    }

}

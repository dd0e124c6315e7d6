/*
 * Animates the rod and its line. While not hooking, the line spins 2 degrees a frame about its y
 * axis. When Game2 sets isHook, the line is fixed at a 10 degree tilt, and the rod swings down by
 * about 20 degrees and back before the spin resumes. ResetHook returns everything to rest at once.
 */
using UnityEngine;
using Vuforia;

public class FishingRod : MonoBehaviour {

    public float deltaZ;
    public bool isHook;
    public int hookCount;
    private bool extraHook;
    private float hookSpeed = -1f;
    private int maxangle = -25;

    private bool isAnimatdFishLine = true;
    private float moveSpeed = 2f;

    public GameObject FishLine;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        if (isHook){
            isAnimatdFishLine = false;
            // The line is re-tilted on every hooking frame, which also holds it still until the
            // swing ends.
            ResetFishLine();
            Hook();
        }
        if(isAnimatdFishLine){
            AnimatedFishLine();
        }
        
	}

    void Hook()
    {
        // deltaZ tracks the rod's total turn in degrees. With hookSpeed -1 it reaches -21 after 21
        // frames, the sign flips, and it climbs back until it passes 0.
        deltaZ += hookSpeed;
        
        //Normal
        if (deltaZ < -20 && !extraHook)
        {
            hookSpeed *= -1;
            // hookCount counts the down-and-back swings: one per reversal at the bottom.
            hookCount++;
        }
        
        //Finish
        if (deltaZ > 0)
        {
            hookSpeed *= -1;
            isHook = false;
            isAnimatdFishLine = true;
            deltaZ = 0;
            // Back at rest; the turn below would tilt it one step past.
            transform.rotation = Quaternion.Euler(0, 0, 0);
            return;
        }

        //ExtraHook
        if (extraHook && deltaZ < maxangle)
        {
            isHook = false;
        }

        transform.Rotate(0, 0, hookSpeed);
        // A positive quaternion z means the rod has turned past rest, so one degree is taken back.
        if (transform.rotation.z > 0)
        {
            transform.Rotate(0, 0, -1);
        }
    }

    /// <summary>
    /// Can be called mid-swing. It clears every swing field and both rotations, so the next hook
    /// starts from deltaZ 0 going down.
    /// </summary>
    public void ResetHook()
    {
        Debug.Log("Reset");
        isHook = false;
        extraHook = false;
        hookSpeed = -1f;
        deltaZ = 0;
        hookCount = 0;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        FishLine.transform.rotation = Quaternion.Euler(0, 0, 0);
        isAnimatdFishLine = true;
    }

    void AnimatedFishLine(){
        FishLine.transform.Rotate(0, moveSpeed, 0);
    }

    void ResetFishLine(){
        FishLine.transform.rotation = Quaternion.Euler(0, 0, 10);
    }
}

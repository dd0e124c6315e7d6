/*
 * Moves a tapped fish through a status sequence that Game2 drives and reads. Status 1 sinks the
 * fish below y -0.08. Status 2 swings it on a spawned pivot. Status 3 detaches it and lets physics
 * take over.
 */
using UnityEngine;

public class FishBehaviour : MonoBehaviour {

    public int increment = 1;
    public int status;
    public GameObject target;
    float angle;

    public GameObject pjumpPoint;
    GameObject jumpPoint;

	// Update is called once per frame
	void Update () {
        if (status == 1)
        {   
            //jump
            transform.Translate(0, -0.01f, 0);
            // Below -0.08 the fish is turned away from target, snapped to x 0, z 0 at height -0.08
            // and tipped 90 degrees. It is then parented to a new jumpPoint instance, so rotating
            // that pivot carries the fish along an arc.
            if (transform.position.y < -0.08){
                transform.LookAt(target.transform);
                transform.Rotate(Vector3.up, 180);
                transform.position = new Vector3(0, -0.08f, 0);
                transform.Rotate(Vector3.left, 90);
                jumpPoint = Instantiate(pjumpPoint) as GameObject;
                transform.SetParent(jumpPoint.transform);
                status = 2;
            }
               
        }
        //specific Jump position
        if (status == 2){
            // angle grows by 2 degrees a frame. rotation.z is the quaternion component
            // sin(angle/2), so it first passes 0.99 near angle 164 degrees, after about 82 frames.
            jumpPoint.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward); 
            angle += 2;
            if (jumpPoint.transform.rotation.z > 0.99f) 
            {
                status = 3;
                transform.SetParent(null);
                // Turning off kinematic and turning on gravity hands the fish to physics. Status 3
                // is what Game2.CheckFish counts.
                rigidbody.useGravity = true;
                rigidbody.isKinematic = false;
                GetComponent<SphereCollider>().radius = 0.015f;
                Destroy(jumpPoint);
            }
        }
	}
}

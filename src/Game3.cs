/*
 * Runs the berry bush game shown while target 3 is tracked. Start spawns a guide arrow and three
 * sets of berries as children of three bushes. Each tap on a bush's collider shakes that bush and
 * randomly drops some of its berries, as long as its ShakeTime count lasts. When the count reaches
 * zero, all remaining berries fall, the count becomes -1 so the bush finishes only once, and the
 * progress bar advances. Finishing all three bushes plays the win effects. Restart respawns the
 * arrow and berries and resets the bushes, counts and UI.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class Game3 : MonoBehaviour {

    public GameObject SceneManager;
    /// <summary>
    /// Prefabs for each bush. The defaults size the sets at 11, 14 and 9, and berry1 to berry3 go
    /// to bush1 to bush3.
    /// </summary>
    public GameObject[] berry1 = new GameObject[11];
    public GameObject[] berry2 = new GameObject[14];
    public GameObject[] berry3 = new GameObject[9];
    public GameObject bush1;
    public GameObject bush2;
    public GameObject bush3;
    public GameObject[] ProgresBar   = new GameObject[3];
    public Sprite[] ProgressSprite = new Sprite[2];
    public GameObject RestartButton;
    public GameObject TextGoodJob;
    public GameObject parrow;
    public GameObject confetti;

    /// <summary>
    /// Taps left per bush. With 3, each of three taps shakes the bush and drops some berries, and
    /// the third also drops the rest. The count then becomes -1 and further taps are ignored.
    /// </summary>
    public int[] ShakeTime = {3, 3, 3};

    private GameObject arrow;
    private GameObject[] bberry1 = new GameObject[11];
    private GameObject[] bberry2 = new GameObject[14];
    private GameObject[] bberry3 = new GameObject[9];
    /// <summary>
    /// Number of bushes emptied. UpdateUI maps 1, 2 and 3 to bar slots 0, 1 and 2.
    /// </summary>
    private int nBush = 0;
    private bool finishGame;
    private GameObject taggedSceneManager;

	void Start () {
        taggedSceneManager = GameObject.FindGameObjectWithTag("SceneManager");
        arrow = Instantiate(parrow) as GameObject;
        arrow.transform.SetParent(transform);
        //bush1
        for (int i = 0; i < berry1.Length; i++)
        {
            bberry1[i] = Instantiate(berry1[i]) as GameObject;
            bberry1[i].transform.parent = bush1.transform;
        }
        //bush2
        for (int i = 0; i < berry2.Length; i++) 
        {
            bberry2[i] = Instantiate(berry2[i]) as GameObject;
            bberry2[i].transform.parent = bush2.transform;
        }
        //bush3
        for (int i = 0; i < berry3.Length; i++)
        {
            bberry3[i] = Instantiate(berry3[i]) as GameObject;
            bberry3[i].transform.parent = bush3.transform;
        }
	}

    private void UpdateUI(){
        if (nBush == 1)
        {
           ProgresBar[0].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
        if (nBush == 2)
        {
            ProgresBar[1].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
        if (nBush == 3)
        {
            ProgresBar[2].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
    }

	void Update () {
        Touching();
        CheckTracking();
	}

    void Touching(){
        if (taggedSceneManager.GetComponent<Tracking>().isTracking && taggedSceneManager.GetComponent<Tracking>().TargetID == 3)
        {
            // && binds tighter than ||: a touch that began this frame, or a mouse press this
            // frame.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
            {
                if (finishGame){
                    TextGoodJob.GetComponent<GoodJob>().isAnimation = true;
                }
                Ray ray = new Ray();
                if (Input.touchCount > 0)
                {
                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }

                RaycastHit hit;
                // The ray is cast up to three times. Each cast returns the same nearest collider,
                // so at most one bush is shaken per tap.
                if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Bush1")
                {
                    Shake(hit, 0);
                }

                if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Bush2")
                {
                    Shake(hit, 1);
                }

                if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Bush3")
                {
                    Shake(hit, 2);
                }
            }
        }
    }

    void Shake(RaycastHit h, int n){

        // Trace for a bush at 3: the taps leave 2, then 1, then 0. On the 0 tap, the block below
        // also runs in the same call.
        if (ShakeTime[n] > 0){
            SceneManager.GetComponent<SoundManager>().Play("Bush");
            // The ShakeBush component sits on the parent of the tapped collider.
            h.transform.parent.gameObject.GetComponent<ShakeBush>().isShake = true;
            ShakeTime[n]--;
            DropSomeBerries(h.collider);
        }
        if (ShakeTime[n] == 0){
            // ShakeTime[2] is 0 here only while the third bush itself is finishing, because it is
            // set to -1 just below. So the arrow is destroyed when bush 3 empties.
            if (ShakeTime[2] == 0){
                Destroy(arrow.gameObject);
            }
            SceneManager.GetComponent<SoundManager>().Play("Bush");
            // -1 fails both checks above, so a finished bush no longer shakes, plays sound or
            // counts again.
            ShakeTime[n] = -1;
            DropBerries(h.collider);
            nBush++;
            UpdateUI();
            if (nBush == 3){
                SceneManager.GetComponent<SoundManager>().Play("Yay");
                confetti.GetComponent<Confetti>().Active();
                TextGoodJob.SetActive(true);
                finishGame = true;
            }
        }
    }

    void DropSomeBerries(Collider g){
        Transform parent = g.transform.parent;
        
        // A copy of the children: a berry moved off the bush would shift the next one past the loop.
        foreach(Transform child in parent.Cast<Transform>().ToArray())
        {
            // Random.Range with ints excludes the upper bound, so r is 0 to 9. Each berry has a 3
            // in 10 chance to drop per shake.
            int r = Random.Range(0, 10);
            if (child.collider.tag == "Berry" && r < 3)
            {
                child.rigidbody.useGravity = true;
                child.rigidbody.isKinematic = false;
                // Dropped berries are moved to this object. Later shakes and DropBerries then only
                // see berries still on the bush.
                child.transform.SetParent(transform);
            }
        }  
    }

    void DropBerries(Collider g){
        Transform parent = g.transform.parent;
        
        // No child leaves the bush here, so the live child list can be walked directly.
        foreach(Transform child in parent)
        {
            // The tapped collider is a sibling of the berries. It carries a bush tag, so it is
            // skipped.
            if (child.collider.tag == "Berry"){
                child.rigidbody.useGravity = true;
                child.rigidbody.isKinematic = false;
            }
        }
    }

    public void Restart(){
        SceneManager.GetComponent<SoundManager>().Play("Touch");
        // The Berry list is taken before respawning, so only the old berries are destroyed,
        // whether fallen or still on a bush.
        GameObject[] berries = GameObject.FindGameObjectsWithTag("Berry");
        Destroy(arrow);
        arrow = Instantiate(parrow) as GameObject;
        arrow.transform.SetParent(transform);
        for (int i = 0; i < berries.Length; i++)
        {
            Destroy(berries[i]);
        }
        //bush1
        for (int i = 0; i < berry1.Length; i++)
        {
            GameObject a = Instantiate(berry1[i]) as GameObject;
            a.transform.parent = bush1.transform;
            // New berries start kinematic so they hang on the bush until a shake releases them.
            a.transform.rigidbody.isKinematic = true;
        }
        //bush2
        for (int i = 0; i < berry2.Length; i++)
        {
            GameObject a = Instantiate(berry2[i]) as GameObject;
            a.transform.parent = bush2.transform;
            a.transform.rigidbody.isKinematic = true;
        }
        //bush3
        for (int i = 0; i < berry3.Length; i++)
        {
            GameObject a = Instantiate(berry3[i]) as GameObject;
            a.transform.parent = bush3.transform;
            a.transform.rigidbody.isKinematic = true;
        }
        // Every object tagged BigBush has its ShakeBush state reset.
        GameObject[] bigBushes = GameObject.FindGameObjectsWithTag("BigBush");
        foreach (GameObject b in bigBushes)
        {
            b.GetComponent<ShakeBush>().Reset();
        }
        nBush = 0;
        ProgresBar[0].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        ProgresBar[1].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        ProgresBar[2].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        // Restores three taps per bush, matching the field's default.
        ShakeTime[0] = 3;
        ShakeTime[1] = 3;
        ShakeTime[2] = 3;
        confetti.SetActive(false);
        TextGoodJob.SetActive(false);
        TextGoodJob.GetComponent<GoodJob>().Reset();
        finishGame = false;
    }

    /// <summary>
    /// Only shows or hides the UI for target 3. No physics is frozen.
    /// </summary>
    void CheckTracking()
    {
        if (taggedSceneManager.GetComponent<Tracking>().isTracking && taggedSceneManager.GetComponent<Tracking>().TargetID == 3){
            ProgresBar[0].SetActive(true);
            ProgresBar[1].SetActive(true);
            ProgresBar[2].SetActive(true);
            if (finishGame && TextGoodJob.GetComponent<GoodJob>().isAnimation == false)
            {
                TextGoodJob.SetActive(true);
            }
            RestartButton.SetActive(true);
        }
        else{
            ProgresBar[0].SetActive(false);
            ProgresBar[1].SetActive(false);
            ProgresBar[2].SetActive(false);
            TextGoodJob.SetActive(false);
            RestartButton.SetActive(false);
        }
    }
}

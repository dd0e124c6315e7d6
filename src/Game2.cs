/*
 * Runs the fishing game shown while target 2 is tracked. For each of three fish prefabs, Start
 * spawns an instance and keeps its child not named Arrow in fFish. Tapping a resting fish removes
 * its wrapper, sets its FishBehaviour status to 1 and starts the rod's hook swing. CheckFish
 * counts each fish that reaches status 3 and moves it to 4, so it is counted once. The third fish
 * triggers the win effects. Restart respawns the fish and resets the rod and UI.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class Game2 : MonoBehaviour {

    public GameObject SceneManager;
    public GameObject[] Fish = new GameObject[3];
    public GameObject[] ProgresBar   = new GameObject[3];
    public Sprite[] ProgressSprite = new Sprite[2];
    public GameObject RestartButton;
    public GameObject TextGoodJob;
    public GameObject fishingRod;
    public GameObject confetti;

    private int nHook = 0;
    /// <summary>
    /// fFish[i] is the fish object inside the i-th spawned prefab. CheckFish reads its status every
    /// frame.
    /// </summary>
    private GameObject[] fFish = new GameObject[3];
    private bool move = false;
    private float m = 0;
    private Vector3 fpos;
    private Vector3 npos;
    private Vector3 offset; 
    private bool finishGame;
    private int nFish;
    private GameObject taggedSceneManager;

	void Start () {
        taggedSceneManager = GameObject.FindGameObjectWithTag("SceneManager");
        for (int i = 0; i < Fish.Length; i++)
        {
            GameObject a = Instantiate(Fish[i]) as GameObject;
            a.transform.parent = transform;
            // If more than one child is not named Arrow, the last one visited is kept.
            foreach (Transform child in a.transform){
                if (child.gameObject.name != "Arrow"){
                    fFish[i] = child.gameObject;
                }
            }
        }
	}
	

	void Update () {
        Touching();
        CheckTracking();
        CheckFish();
	}

    private void UpdateUI(){
        if (nFish == 1)
        {
           ProgresBar[0].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
        if (nFish == 2)
        {
            ProgresBar[1].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
        if (nFish == 3)
        {
            ProgresBar[2].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
    }

    void Touching(){
        if (taggedSceneManager.GetComponent<Tracking>().isTracking && taggedSceneManager.GetComponent<Tracking>().TargetID == 2) 
        {
            // && binds tighter than ||: a touch that began this frame, or a mouse press this
            // frame.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
            {
                if (finishGame){
                    TextGoodJob.GetComponent<GoodJob>().isAnimation = true;
                }

                Ray ray = new Ray();
                // These are two separate ifs. When a touch and a mouse press coincide, the mouse
                // position wins because it is assigned last.
                if (Input.touchCount > 0 && move == false)
                {
                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                }
                if (Input.GetMouseButtonDown(0) && move == false)
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }
                RaycastHit hit;
                // Status 0 marks an untapped fish, so taps on a fish that is already sinking or
                // jumping are ignored.
                if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Fish" && hit.collider.gameObject.GetComponent<FishBehaviour>().status == 0)
                {
                    SceneManager.GetComponent<SoundManager>().Play("Touch");
                    // The fish is detached first, so destroying its spawned parent removes only
                    // the wrapper and its Arrow child.
                    Transform parent = hit.collider.gameObject.transform.parent;
                    hit.collider.gameObject.transform.SetParent(null);
                    Destroy(parent.gameObject);

                    hit.collider.gameObject.GetComponent<FishBehaviour>().status = 1;
                    Hook();
                }
            }
        }
    }

    /// <summary>
    /// Setting isHook starts one rod swing. FishingRod clears it when the rod returns to rest.
    /// </summary>
    void Hook(){
        if (nHook >= 0){
            fishingRod.GetComponent<FishingRod>().isHook = true;
        }
    }

    /// <summary>
    /// Runs every frame. Status 3 is set by FishBehaviour on release. Moving the fish to 4 straight
    /// away stops later frames from counting it again.
    /// </summary>
    void CheckFish(){
        for (int i = 0; i < Fish.Length; i++)
        {
            if (fFish[i].gameObject.GetComponent<FishBehaviour>().status == 3){
                nFish++;
                UpdateUI();
                // Win effects fire once, when the third fish is counted.
                if (nFish == 3){
                    confetti.GetComponent<Confetti>().Active();
                    SceneManager.GetComponent<SoundManager>().Play("Yay");
                    TextGoodJob.SetActive(true);
                    finishGame = true;
                }
                fFish[i].gameObject.GetComponent<FishBehaviour>().status = 4;
            }
        }
    }

    void getFish(Collider g){
        Transform parent = g.transform.parent;
        
        // Turns on gravity for every sibling of g under its parent, leaving g itself unchanged.
        foreach(Transform child in parent)
        {
            if (child.collider == g){
                continue;
            }
            child.rigidbody.useGravity = true;
        }
    }

    public void Restart(){
        SceneManager.GetComponent<SoundManager>().Play("Touch");
        // All objects tagged Fish are destroyed, then three new instances rebuild fFish the same
        // way Start does.
        GameObject[] fish = GameObject.FindGameObjectsWithTag("Fish");
        foreach (GameObject f in fish)
        {
           Destroy(f);
        }
        for (int i = 0; i < Fish.Length; i++)
        {
           GameObject a = Instantiate(Fish[i]) as GameObject;
            a.transform.parent = transform;
            foreach (Transform child in a.transform){
                if (child.gameObject.name != "Arrow"){
                    fFish[i] = child.gameObject;
                }
            }
        }
        // Stops any swing in progress and puts the rod and line back at rest.
        fishingRod.GetComponent<FishingRod>().ResetHook();
        nHook = 0;
        nFish = 0;
        ProgresBar[0].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        ProgresBar[1].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        ProgresBar[2].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        confetti.SetActive(false);
        TextGoodJob.SetActive(false);
        TextGoodJob.GetComponent<GoodJob>().Reset();
        finishGame = false;
    }

    /// <summary>
    /// Only shows or hides the UI for target 2. Unlike Game1, no physics is frozen here.
    /// </summary>
    private void CheckTracking()
    {
        if (taggedSceneManager.GetComponent<Tracking>().isTracking && taggedSceneManager.GetComponent<Tracking>().TargetID == 2){
            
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

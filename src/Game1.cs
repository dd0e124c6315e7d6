/*
 * Runs the apple game shown while target 1 is tracked. Start spawns six apples under this object.
 * Tapping an apple that has not fallen drops it under gravity, removes its children and fills the
 * next slot of a three-slot progress bar. The third drop plays a cheer, fires the confetti and
 * shows GoodJob. Each frame, CheckTracking shows the UI and frees the apples while target 1 is
 * tracked, and hides the UI and freezes the apples otherwise. Restart respawns the apples and
 * resets the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class Game1 : MonoBehaviour {

    public GameObject SceneManager;
    /// <summary>
    /// Apple holds the prefabs and aApple holds their live instances at the same indices. The loops
    /// in CheckTracking use Apple.Length to index aApple.
    /// </summary>
    public GameObject[] Apple = new GameObject[6];
    public GameObject[] ProgresBar   = new GameObject[3];
    public Sprite[] ProgressSprite = new Sprite[2];
    public GameObject RestartButton;
    public GameObject TextGoodJob;
    public GameObject confetti;

    /// <summary>
    /// Count of dropped apples. UpdateUI maps counts 1, 2 and 3 to bar slots 0, 1 and 2.
    /// </summary>
    private int nApple = 0;
    private bool finishGame;
    private GameObject[] aApple = new GameObject[6];
    private GameObject taggedSceneManager;



    void Start () {
        taggedSceneManager = GameObject.FindGameObjectWithTag("SceneManager");
        for (int i = 0; i < Apple.Length; i++)
        {
           aApple[i] = Instantiate(Apple[i]) as GameObject;
           aApple[i].transform.parent = transform; 
        }
    }
	

	void Update () {
        Touching();
        CheckTracking();
    }

    private void UpdateUI()
    {
        // Only the slot for the current count changes, so each drop fills one more. A fourth or
        // later drop changes nothing.
        if (nApple == 1)
        {
           ProgresBar[0].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
        if (nApple == 2)
        {
            ProgresBar[1].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
        if (nApple == 3)
        {
            ProgresBar[2].transform.GetComponent<Image>().sprite = ProgressSprite[1];
        }
    }

    void Touching()
    {
        if (taggedSceneManager.GetComponent<Tracking>().isTracking && taggedSceneManager.GetComponent<Tracking>().TargetID == 1)
        {
            // && binds tighter than ||, so this means a touch that began this frame, or a mouse
            // press this frame.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0) )
            {
                // A tap after winning starts the GoodJob rise and fade.
                if (finishGame){
                    TextGoodJob.GetComponent<GoodJob>().isAnimation = true;
                }
                Ray ray = new Ray();
                // When a touch is present it is used instead of the mouse position.
                if (Input.touchCount > 0)
                {
                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }
                RaycastHit hit;
                // useGravity is false only on apples that have not dropped yet, so a fallen apple
                // can never be counted twice.
                if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Apple" && hit.collider.rigidbody.useGravity == false)
                {
                    SceneManager.GetComponent<SoundManager>().Play("Touch");
                    hit.collider.rigidbody.isKinematic = false;
                    hit.collider.rigidbody.useGravity = true;
                    if (hit.collider.transform.childCount > 0)
                    {
                        foreach (Transform child in hit.collider.transform){
                            Destroy(child.gameObject);
                        }
                    }
                    nApple++;
                    // Win effects fire once, when the third apple falls; more than three of the six
                    // may still be tapped.
                    if (nApple == 3)
                    {
                        SceneManager.GetComponent<SoundManager>().Play("Yay");
                        confetti.GetComponent<Confetti>().Active();
                        TextGoodJob.SetActive(true);
                        finishGame = true;
                    }
                    UpdateUI();                
                }
            }
        }
    }

    public void Restart(){
        SceneManager.GetComponent<SoundManager>().Play("Touch");
        // Every object tagged Apple is destroyed, including fallen ones. Six fresh instances then
        // replace the entries in aApple.
        GameObject[] apples = GameObject.FindGameObjectsWithTag("Apple");
        foreach (GameObject apple in apples)
        {
           Destroy(apple);
        }
        for (int i = 0; i < Apple.Length; i++)
        {
           GameObject a = Instantiate(Apple[i]) as GameObject;
           a.transform.parent = transform; 
           // New apples start kinematic. The next tracked frame of CheckTracking clears this, and
           // with gravity still off they stay in place until tapped.
           a.transform.rigidbody.isKinematic = true;  
           aApple[i] = a;
        }
        nApple = 0;
        ProgresBar[0].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        ProgresBar[1].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        ProgresBar[2].transform.GetComponent<Image>().sprite = ProgressSprite[0];
        confetti.SetActive(false);
        TextGoodJob.SetActive(false);
        TextGoodJob.GetComponent<GoodJob>().Reset();
        finishGame = false;
    }

    void CheckTracking()
    {
        if (taggedSceneManager.GetComponent<Tracking>().isTracking && taggedSceneManager.GetComponent<Tracking>().TargetID == 1){
            ProgresBar[0].SetActive(true);
            ProgresBar[1].SetActive(true);
            ProgresBar[2].SetActive(true);
            // After a win the text is re-shown on each tracked frame unless its fade is running.
            // Once the fade has ended, the text is active but has zero alpha.
            if (finishGame && TextGoodJob.GetComponent<GoodJob>().isAnimation == false)
            {
                TextGoodJob.SetActive(true);
            }
            RestartButton.SetActive(true);
            // Apples are released while tracked and frozen while not, so anything falling stops in
            // place when the target is lost.
            for (int i = 0; i < Apple.Length; i++)
            {
                aApple[i].rigidbody.isKinematic = false;
            }
        }
        else{
            ProgresBar[0].SetActive(false);
            ProgresBar[1].SetActive(false);
            ProgresBar[2].SetActive(false);
            TextGoodJob.SetActive(false);
            RestartButton.SetActive(false);
            for (int i = 0; i < Apple.Length; i++)
            {
                aApple[i].rigidbody.isKinematic = true;
            }
        }
    }
}

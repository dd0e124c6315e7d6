/*
 * Drives the whole menu as a small state machine whose current screen is the number in flag.
 * updateUI hides every widget through disableOther and then shows only the widgets for the chosen
 * screen. Screen 0 is a timed loading animation that Update advances on its own through
 * UpdateTime, then hands over to screen 1. Screens 2 and 3 page through backgrounds with getArrow,
 * and screen 6 is camera mode. The Tracking and SoundManager components must sit on this same
 * GameObject, and the AR event handler reads enableAR to decide whether a found target is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHandler : MonoBehaviour {

	/// <summary>
	/// True only while screen 6 is current, because disableOther clears it on every screen change.
	/// </summary>
	public bool enableAR;

	/// <summary>
	/// Screen numbers: 0 loading, 1 main page, 2 walkthrough, 3 samples, 4 and 5 further pages with
	/// a home button, 6 camera; any other value shows nothing but still hides everything.
	/// </summary>
	public int flag;											// For update UI
	private int Width, Height;
	private Vector2 screenRatio;

	public GameObject background;								// For main page UI
	public GameObject frame;
	public Sprite[] backgroundSprite;							// All background sprites

	public Sprite[] loadingSprite;
	/// <summary>
	/// Index into loadingSprite, so that array needs at least four entries (0 to 3).
	/// </summary>
	private int loadingStatus = 0;

	private int walkthroughPage = 0;							// For walkthrough and samples
	private int sampleStatus = 0;

	public GameObject book;										// Lower view in main page
	public GameObject ebook;									// Upper view in main page

	public GameObject tips;
	public GameObject setting;

	public GameObject home1;
	public GameObject home2;
	public GameObject home3;

	public GameObject loadingBar;

	public GameObject arrowLeft;
	public GameObject arrowRight;
	public GameObject exit;

	private float start_time;									// For changing background sprite after certain amount of time.
	private float texture_width = 1136;
	private float texture_height = 640;
	/// <summary>
	/// Seconds each loading frame stays up; four frames take about two seconds before the main page
	/// appears.
	/// </summary>
	private float WAITING_TIME = 0.5f;

	private bool isInit;
	private bool isStart;
	public bool isFinish;
	
	void Start () {
		enableAR = false;
		isInit = false;
		isStart = false;
		isFinish = false;
		updateUI(0);
	}

	void Update () {
		UpdateTime();
		// Checked every frame in camera mode so the frame overlay shows whenever no target is
		// tracked and hides once one is.
		if(flag == 6) {
			if(!gameObject.GetComponent<Tracking>().isTracking && enableAR){
				frame.SetActive(true); 
			}
			else{
				frame.SetActive(false);
			}
		}
	}

	/* UPDATE UI CODE */
	public void updateUI (int f) {
		flag = f;
		disableOther ();

		switch (flag) {
		case 0:
			StartTimer();
			// backgroundSprite indices used across screens: 0 loading, 1 main, 2 to 4 walkthrough
			// pages, 5 and 6 samples, and 3 and 4 again for screens 4 and 5, so the array needs at
			// least seven sprites.
			background.GetComponent<Image>().sprite = backgroundSprite[0];
			loadingBar.GetComponent<Image>().sprite = loadingSprite[loadingStatus];
			loadingBar.SetActive(true);
			break;
		case 1:
			background.SetActive(true);
			background.GetComponent<Image>().sprite = backgroundSprite[1];
			book.SetActive(true);
			ebook.SetActive(true);
			break;
		case 2:
			background.SetActive(true);
			// Example: walkthroughPage 1 gives sprite 3 and shows both arrows; page 0 shows only
			// the right arrow and page 2 only the left.
			background.GetComponent<Image>().sprite = backgroundSprite[walkthroughPage+2];
			if(walkthroughPage == 0){
				arrowRight.SetActive(true);
			}
			else if(walkthroughPage == 2){
				arrowLeft.SetActive(true);
			}
			else {
				arrowLeft.SetActive(true);
				arrowRight.SetActive(true);
			}
			exit.SetActive(true);
			break;
		case 3:
			background.SetActive(true);
			background.GetComponent<Image>().sprite = backgroundSprite[sampleStatus+5];
			// There are two sample pages: status 0 offers only the right arrow, status 1 only the
			// left.
			if(sampleStatus == 0){
				arrowRight.SetActive(true);
			}
			else if(sampleStatus == 1){
				arrowLeft.SetActive(true);
			}
			home3.SetActive(true);
			break;
		case 4:
			background.SetActive(true);
			background.GetComponent<Image>().sprite = backgroundSprite[3];
			home2.SetActive(true);
			tips.SetActive(true);
			setting.SetActive(true);
			break;
		case 5:
			background.SetActive(true);
			background.GetComponent<Image>().sprite = backgroundSprite[4];
			home2.SetActive(true);
			break;
		case 6:
			background.SetActive(false);
			// Set after disableOther has cleared it, so AR stays on only while this screen is
			// current.
			enableAR = true;
			home3.SetActive(true);
			if(!gameObject.GetComponent<Tracking>().isTracking){
				frame.SetActive(true);
			}
			else{
				frame.SetActive(false);
			}
			break;
		default:
			break;
		}
	}

	// Get the arrow id and select next or previous background. 
	public void getArrow(int id) {
		// id 0 steps back and id 1 forward. Clamping keeps walkthroughPage in 0..2 and
		// sampleStatus in 0..1, so the sprite index stays in range. Example: page 2 plus forward
		// becomes 3, is clamped to 2, and sprite 4 is shown again.
		GetComponent<SoundManager> ().Play ("Touch");
		if(id == 0){
			if(flag == 2){
				walkthroughPage--;
				if(walkthroughPage < 0){
					walkthroughPage = 0;
				}
			} 
			if (flag == 3) {
				sampleStatus--;
				if(sampleStatus < 0){
					sampleStatus = 0;
				}
			}
		}
		else if (id == 1) {
			if(flag == 2){
				walkthroughPage++;
				if(walkthroughPage > 2){
					walkthroughPage = 2;
				}
			} 
			if (flag == 3) {
				sampleStatus++;
				if(sampleStatus > 1){
					sampleStatus = 1;
				}
			}
		}
		// Redraws the current screen; any other id only plays the sound and redraws.
		updateUI(flag);
	}

	// Disable all part of view by setting active to false.
	private void disableOther(){
		// Because enableAR is cleared here, every screen change leaves camera mode unless the new
		// screen sets it again.
		enableAR = false;
		loadingBar.SetActive (false);
		book.SetActive (false);
		ebook.SetActive (false);
		tips.SetActive (false);
		setting.SetActive (false);
		home1.SetActive (false);
		home2.SetActive (false);
		home3.SetActive (false);
		frame.SetActive (false);
		exit.SetActive(false);
		arrowLeft.SetActive(false);
		arrowRight.SetActive(false);
	}

	// Time update function.
	private void UpdateTime(){
		// Runs every frame but acts only while the timer is running and more than half a second
		// has passed since StartTimer.
		if( isStart && Time.time-start_time > WAITING_TIME ) {
			ResetTime();
			// Example: loadingStatus goes to 1, 2 and 3, and updateUI(0) shows each frame and
			// restarts the timer. At 4 the main page opens with the timer left stopped, so the
			// sequence ends.
			loadingStatus++;
			if(loadingStatus<4)
				updateUI(0);
			else {
				if(loadingStatus==4) {
					updateUI(1);
				}
			}
		}
	}

	private void StartTimer(){
		start_time = Time.time;
		isStart = true;
	}

	private void ResetTime(){
		start_time = 0;
		isStart = false;
	}
}

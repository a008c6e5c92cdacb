/*
 * Reads input for the help overlay. Escape, or a finished tap on the button named "CloseButton",
 * calls ContinueFromPausedState on each of the game, menu and leaderboard controllers that it
 * finds by tag, and then destroys this object. A tap works in two steps through ButtonState: touch
 * down on a "Button"-tagged object calls TouchDown and plays the click sound. Touch up acts only
 * if that button reports m_bPressed, and otherwise releases every button.
 */
using UnityEngine;

/// <summary>
/// Overlay that resumes the paused game, menu or leaderboard and then destroys itself.
/// </summary>
public class HelpScreenController : MonoBehaviour {
	
	public AudioClip m_buttonAudioClip;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		// Back resumes the game, menu or leaderboard controller, whichever is present, so the overlay
		// works over any of those scenes.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			if(gameController)
				gameController.GetComponent<GameController>().ContinueFromPausedState();
			
			GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
			if(menuController)
				menuController.GetComponent<MenuController>().ContinueFromPausedState();
			
			GameObject leaderboardController = GameObject.FindGameObjectWithTag("LeaderboardController");
			if(leaderboardController)
				leaderboardController.GetComponent<LeaderboardController>().ContinueFromPausedState();
		
			// Destroy is deferred to the end of the frame, so the return keeps this overlay from
			// also handling touches in the same frame.
			DestroyObject(gameObject);
			return;
		}
		
		HandleTouchActions();
	}
	
	void HandleTouchActions() 
	{
		// On phones only the first touch is read, and its Moved phase is ignored; other platforms
		// use the left mouse button.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.WP8Player) {
			if(Input.touchCount > 0) {
				if(Input.GetTouch(0).phase == TouchPhase.Began) {
					TouchDownAt(Input.GetTouch(0).position);
				}
			}
			if(Input.touchCount > 0) {
				if(Input.GetTouch(0).phase == TouchPhase.Ended) {
					TouchUpAt(Input.GetTouch(0).position);
				}
			}
			if(Input.touchCount > 0) {
				if(Input.GetTouch(0).phase == TouchPhase.Canceled) {
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}
		else {
			if(Input.GetMouseButtonDown(0)) {
				TouchDownAt(Input.mousePosition);
			}
			if(Input.GetMouseButtonUp(0)) {
				TouchUpAt(Input.mousePosition);
			}
		}
	}

	void TouchDownAt(Vector3 position) 
	{
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f)) {
			// GetComponent is used without a null check, so every "Button"-tagged object that a
			// ray can hit needs a ButtonState.
			if (hit.transform.tag == "Button")
			{
				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				buttonState.TouchDown();
				
				if(SoundManager.IsSoundEnabled())
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
			}
        }
    }

	void TouchUpAt(Vector3 position) 
	{
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f)) {
			if (hit.transform.tag == "Button")
			{
				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				// The close action runs only if m_bPressed is set on the button under the release
				// point.
				if(buttonState.m_bPressed) {
					if(hit.transform.name == "CloseButton") {
						GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
						if(gameController)
							gameController.GetComponent<GameController>().ContinueFromPausedState();
						
						GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
						if(menuController)
							menuController.GetComponent<MenuController>().ContinueFromPausedState();
						
						GameObject leaderboardController = GameObject.FindGameObjectWithTag("LeaderboardController");
						if(leaderboardController)
							leaderboardController.GetComponent<LeaderboardController>().ContinueFromPausedState();
					
						// The overlay is removed 0.1 s later, and the return skips the loop that
						// releases the other buttons.
						DestroyObject(gameObject, 0.1f);
						return;
					}
				}
			}
		}
		
			// touch up others if anyone is still down
			GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
			// This runs on every release that did not close the overlay, including releases that
			// hit nothing.
			for (int i=0; i<buttons.Length; i++)
			{
				ButtonState button = buttons[i].GetComponent<ButtonState>();
				if (button != null) 
					button.TouchUp();
			}	
	}

	/// <summary>
	/// A canceled touch only releases buttons and never triggers one.
	/// </summary>
	void TouchCanceled(Vector3 position) 
	{
			// touch up others if anyone is still down
			GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
			for (int i=0; i<buttons.Length; i++)
			{
				ButtonState button = buttons[i].GetComponent<ButtonState>();
				if (button != null) 
					button.TouchUp();
			}	
	}
	
}

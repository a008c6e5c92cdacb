/*
 * Reads input for the level-complete screen. Touching a "Button"-tagged object calls
 * ButtonState.TouchDown and plays the click sound. Releasing on "MenuButton" or "ReplayButton"
 * while it has m_bPressed set loads the menu or gameplay scene. Any other release, and any
 * canceled touch, releases every button.
 */
using UnityEngine;

public class LevelCompleted : MonoBehaviour {
	
	public AudioClip m_buttonAudioClip;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Escape only ends this frame's update without reading input; it does nothing else.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			return;
		}
		
		HandleTouchActions();
	}
	
	void HandleTouchActions() 
	{
		// Phones read only the first touch; other platforms use the left mouse button.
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
				if(buttonState.m_bPressed) {
					if(hit.transform.name == "MenuButton") {
						Application.LoadLevel("Menu");
						// Each scene load returns at once, which skips the button release loop
						// below.
						return;
					}
					
					if(hit.transform.name == "ReplayButton") {
						Application.LoadLevel("GamePlay");
						return;
					}
				}
			}
		}
			// touch up others if anyone is still down
			GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
			for (int i=0; i<buttons.Length; i++)
			{
				ButtonState button = buttons[i].GetComponent<ButtonState>();
				if (button != null) 
					button.TouchUp();
			}	
	}

	void TouchCanceled(Vector3 position) 
	{
			// touch up others if anyone is still down
			GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
			// A canceled touch releases every button and never loads a scene.
			for (int i=0; i<buttons.Length; i++)
			{
				ButtonState button = buttons[i].GetComponent<ButtonState>();
				if (button != null) 
					button.TouchUp();
			}	
	}
}

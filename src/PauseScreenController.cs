/*
 * Drives the in-game pause overlay: Start matches the sound button to the saved setting, and
 * Update either closes the overlay on the back key or reads touch or mouse input. A release over
 * the same "Button"-tagged object that was pressed acts by name. Continue resumes the game through
 * the object tagged GameController and removes the overlay, Menu loads the Menu scene, and Sound
 * toggles the setting and asks GameController to update its background sounds. After a release
 * every button is put back to its unpressed state.
 */
using UnityEngine;

public class PauseScreenController : MonoBehaviour
{
    public AudioClip m_buttonAudioClip;
    public GameObject m_soundButton;
    
    // Use this for initialization
    void Start ()
    {
        if (SoundManager.IsSoundEnabled())
        {
            m_soundButton.GetComponent<ButtonState>().SetState(2);
        }
        else
        {
            m_soundButton.GetComponent<ButtonState>().SetState(1);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // FindGameObjectWithTag gives null when no such object exists, and the check lets the
            // overlay close without a controller.
            GameObject gameController = GameObject.FindGameObjectWithTag("GameController");

            if (gameController)
            {
                gameController.GetComponent<GameController>().ContinueFromPausedState();
            }

            // The object is removed after this frame's updates, and the return keeps this frame's
            // touches from being handled.
            Object.DestroyObject(this.gameObject);
            
            return;
        }

        HandleTouchActions();
	}

    void HandleTouchActions()
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.WP8Player)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    TouchDownAt(Input.GetTouch(0).position);
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    TouchUpAt(Input.GetTouch(0).position);
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    TouchCanceled(Input.GetTouch(0).position);
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                TouchDownAt(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                TouchUpAt(Input.mousePosition);
            }
        }
    }

    // Touch down
    void TouchDownAt(Vector3 position)
    {
        // Take action on objects
        Ray ray = Camera.main.ScreenPointToRay(position);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.transform.tag == "Button")
            {
                ButtonState objState = hit.transform.GetComponent<ButtonState>();

                objState.TouchDown(); 
                
                if (SoundManager.IsSoundEnabled())
                {
                    AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
                }
            }
        }
    }
    // Touch up
    void TouchUpAt(Vector3 position)
    {
        // Take action on objects
        Ray ray = Camera.main.ScreenPointToRay(position);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.transform.tag == "Button")
            {
                ButtonState objState = hit.transform.GetComponent<ButtonState>();

                // Only the button whose TouchDown set m_bPressed reacts on release, as on the
                // other menu screens.
                if (objState.m_bPressed)
                {
                    // 1. Determine what button was pressed
                    if (hit.transform.name == "ContinueButton")
                    {
                        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");

                        if (gameController)
                        {
                            gameController.GetComponent<GameController>().ContinueFromPausedState();
                        }

                        // Removal waits 0.1 s, and the return skips the button reset loop below.
                        Object.DestroyObject(this.gameObject, 0.1f);

                        return;
                    }

                    else if (hit.transform.name == "MenuButton")
                    {
                        // This leaves for the menu without calling ContinueFromPausedState on the
                        // game.
                        Application.LoadLevel("Menu"); 
                    }

                    
                    else if (hit.transform.name == "SoundButton")
                    {
                        // Toggle the sound
                        SoundManager.SetSoundEnabled(!SoundManager.IsSoundEnabled());

                        // State 2 shows the button's second texture (sound on) and 1 its first,
                        // matching the mapping used in Start.
                        if (SoundManager.IsSoundEnabled())
                        {
                            m_soundButton.GetComponent<ButtonState>().SetState(2);
                        }
                        else
                        {
                            m_soundButton.GetComponent<ButtonState>().SetState(1);
                        }

                        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");

                        if (gameController)
                        {
                            // After the setting flips, GameController brings its background sounds
                            // in line, and this step is skipped when no controller is found.
                            gameController.GetComponent<GameController>().WorkOnBackgroundSounds();
                        }
                    }
                }
            }
        }

        // If any button was down and is now up (maybe when previously button was down touch had been moved).
        // So following code will ensure that button will no longer be in down state.
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        for (int i = 0; i < buttons.Length; i++)
        {
            ButtonState objState = buttons[i].GetComponent<ButtonState>();

            if (objState != null)
            {
                objState.TouchUp();
            }
        }
    }

    // Touch canceled
    void TouchCanceled(Vector3 position)
    {
        // If any button was down and is now up (maybe when previously button was down touch had been moved).
        // So following code will ensure that button will no longer be in down state.
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        // The position is unused, and a cancelled touch only releases every button, so no button
        // action fires.
        for (int i = 0; i < buttons.Length; i++)
        {
            ButtonState objState = buttons[i].GetComponent<ButtonState>();

            if (objState != null)
            {
                objState.TouchUp();
            }
        }
    }
}

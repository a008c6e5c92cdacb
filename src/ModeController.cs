using UnityEngine;

/// <summary>
/// Character choice screen: stores the selected mode and loads level selection.
/// </summary>
public class ModeController : MonoBehaviour
{
    public GameObject m_loadingScreenPrefab;

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        // The back key is swallowed here, so this screen offers no way back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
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

                // No sound is played on press here, unlike the menu and pause screens.
                objState.TouchDown();
               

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

                // 1. Determine what button was pressed
                    if (hit.transform.name == "ModiButton")
                    {
                        Debug.Log("Modi Modi Modi Modi Selected Selected");
                        // Mode 1 and mode 2 are the two character choices saved for later scenes;
                        // flushing writes them before the load.
                        PreviewLabs.PlayerPrefs.SetInt("selectedmode", 1);
                        PreviewLabs.PlayerPrefs.Flush();
                        Object.Instantiate(m_loadingScreenPrefab, m_loadingScreenPrefab.transform.position, m_loadingScreenPrefab.transform.rotation);
                        Invoke("LaunchLevelSelection", 0.2f);
                        // Returning skips the release loop, so the chosen button stays drawn as
                        // pressed under the loading screen.
                        return;
                    }

                    else if (hit.transform.name == "RahulButton")
                    {
                        Debug.Log("Rahul  Rahul Rahul Selected Selected");


                        PreviewLabs.PlayerPrefs.SetInt("selectedmode", 2);
                        PreviewLabs.PlayerPrefs.Flush();
                        Object.Instantiate(m_loadingScreenPrefab, m_loadingScreenPrefab.transform.position, m_loadingScreenPrefab.transform.rotation);
                        Invoke("LaunchLevelSelection", 0.2f);
                        return;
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
        for (int i = 0; i < buttons.Length; i++)
        {
            ButtonState objState = buttons[i].GetComponent<ButtonState>();

            if (objState != null)
            {
                objState.TouchUp();
            }
        }
    }

    /// <summary>
    /// Runs through Invoke so the loading screen appears before the scene switch.
    /// </summary>
    void LaunchLevelSelection()
    {
        Application.LoadLevel("LevelSelection");
        // Destroyed explicitly in case this object is marked to survive scene loads.
        Object.Destroy(this.gameObject);
    }


}

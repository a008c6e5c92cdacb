/*
 * Runs the main menu: Start begins session logging and ads, starts the ad-data download as a
 * coroutine, and sets the sound button and menu music from the saved sound setting. Each frame
 * Update either reacts to the back or menu key by opening a rating screen or passes mouse or
 * first-touch input to the raycast handlers. A press is remembered on the ButtonState it lands on,
 * and a release over that same button acts according to the object's name. m_bPause blocks all
 * input while an overlay is open, until another screen calls ContinueFromPausedState.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public AudioClip m_buttonAudioClip;
    public GameObject m_soundButton;
    public GameObject m_helpScreenPrefab;
    public GameObject m_loadingScreenPrefab;
    public GameObject m_ratingScreenPrefab;
    public GameObject m_ratingScreenWithoutAdsPrefab;

    public GameObject m_adsBar;
    public SeldeZoBarController m_adsBarController;
    public FullScreenAdController m_fullScreenAdsController;
    /// <summary>
    /// ActivateAdsBar records this value, and until then it stays zero, so ShowAdsBar(true) would
    /// move the bar to the origin.
    /// </summary>
    private Vector3 m_adsBarPosition = Vector3.zero;

    public GameObject m_ModeSelectionScreen;

    private bool m_bPause;

    // Use this for initialization
    void Start ()
    {
        Utilities.StartSessionLog();

        AdBannerObserver.Initialize();

        InterstitialAds.StartAds();      
        StartCoroutine(SeldeZo.SharedSeldeZo().DownloadAdsData());

        if (SoundManager.IsSoundEnabled())
        {
            // SetState(2) shows the button's second texture and any other value its first, so 2
            // marks sound on and 1 marks sound off.
            m_soundButton.GetComponent<ButtonState>().SetState(2);
        }
        else
        {
            m_soundButton.GetComponent<ButtonState>().SetState(1);
        }

        if (SoundManager.IsSoundEnabled())
        {
            audio.Play();
        }
        else
        {
            audio.Stop();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_bPause)
        {
            return;
        }

        // The key check comes before the ad check below, so the back key still opens a rating
        // screen while a full-screen ad is displayed.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
        {
            m_bPause = true;

            // The ad variant is chosen only when the downloaded app list is non-empty, and because
            // DownloadAdsData runs as a coroutine started in Start, an early press can still find
            // the list empty.
            if (SeldeZo.SharedSeldeZo().m_apps.Count > 0)
            {   
                Object.Instantiate(m_ratingScreenPrefab, m_ratingScreenPrefab.transform.position, m_ratingScreenPrefab.transform.rotation);
            }
            else
            {
                Object.Instantiate(m_ratingScreenWithoutAdsPrefab, m_ratingScreenWithoutAdsPrefab.transform.position, m_ratingScreenWithoutAdsPrefab.transform.rotation);
            }

            return;
        }

        // Don't process if ads are being displayed
        if (m_fullScreenAdsController.m_bAdsDisplaying)
        {
            return;
        }

        HandleTouchActions();
	}

    void HandleTouchActions()
    {
        // Mobile players read only the first touch and test each phase separately, while other
        // platforms use the left mouse button, which has no cancel path.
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
        // Rays reach 1000 units, and only an object tagged "Button" is handled, so it must carry a
        // ButtonState.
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

                // The button must have recorded the press itself, so a touch that starts on one
                // button and ends on another triggers nothing.
                if (objState.m_bPressed)
                {
                    // 1. Determine what button was pressed
                    if (hit.transform.name == "HelpButton")
                    {
                        // Setting the pause makes Update ignore input under the help screen until
                        // ContinueFromPausedState is called.
                        m_bPause = true;
                        Object.Instantiate(m_helpScreenPrefab, m_helpScreenPrefab.transform.position, m_helpScreenPrefab.transform.rotation);
                    }
                    else if (hit.transform.name == "LeaderboardButton")
                    {
                        PreviewLabs.PlayerPrefs.SetInt("ShowReplay", 0);
                        PreviewLabs.PlayerPrefs.Flush();

                        Application.LoadLevel("Leaderboard");
                    }

                    else if (hit.transform.name == "PlayButton")
                    {
                        Object.Instantiate(m_loadingScreenPrefab, m_loadingScreenPrefab.transform.position, m_loadingScreenPrefab.transform.rotation);
                        // The loading screen is created now and the scene loads 0.2 s later in
                        // LaunchLevelSelection, which gives the loading screen a few frames before
                        // the load.
                        Invoke("LaunchLevelSelection", 0.2f);
                    }


                    else if (hit.transform.name == "SoundButton")
                    {
                        // Toggle the sound
                        SoundManager.SetSoundEnabled(! SoundManager.IsSoundEnabled());

                        // The setting is read back after the toggle, so both the button texture
                        // and the music follow the stored value.
                        if (SoundManager.IsSoundEnabled())
                        {
                            m_soundButton.GetComponent<ButtonState>().SetState(2);
                        }
                        else
                        {
                            m_soundButton.GetComponent<ButtonState>().SetState(1);
                        }

                        if (SoundManager.IsSoundEnabled())
                        {
                            audio.Play();
                        }
                        else
                        {
                            audio.Stop();
                        }
                    }

                    else if (hit.transform.name == "MoreFreeAppsButton")
                    {
                        Utilities.ShowMoreApps();
                    }

                    // Ads
                    else if (m_adsBarController != null)
                    {
                        // This branch is reached only for names not matched above, and such names
                        // are forwarded to the ads bar controller or ignored when none is
                        // assigned.
                        m_adsBarController.TappedOnButton(hit.transform.name);
                    }
                }
            }
        }

        // If any button was down and is now up (maybe when previously button was down touch had been moved).
        // So following code will ensure that button will no longer be in down state.
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        // This runs whether or not anything was hit, and it clears m_bPressed on every ButtonState
        // and returns non-toggle buttons to their first texture.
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

    void LaunchLevelSelection()
    {
        Application.LoadLevel("LevelSelection");
    }

    // Ads
    public void ActivateAdsBar()
    {
        // 1. Enable ads bar
        m_adsBar.SetActive(true);

        m_adsBarPosition = m_adsBar.transform.position;

        // 2. Start getting Ads
        StartCoroutine(m_fullScreenAdsController.StartGettingAdsAndDisplay());
    }

    // For Review screen
    public void ContinueFromPausedState()
    {
        m_bPause = false;
    }

    // Session Log
    public void OnApplicationQuit()
    {
        Utilities.EndSessionLog();
    }

    // Ads bar
    public void ShowAdsBar(bool bShow)
    {
        if (bShow)
        {
            m_adsBar.transform.position = m_adsBarPosition;
        }
        else
        {
            // The bar is hidden by moving x to -100 with y and z kept, not by deactivating it, so
            // showing it again just restores the recorded position.
            m_adsBar.transform.position = new Vector3(-100, m_adsBarPosition.y, m_adsBarPosition.z); 
        }
    }
}

/*
 * Shows a ten-row high-score table kept in PreviewLabs.PlayerPrefs. When the last game's score
 * beats a row, it is inserted there and the player names it with the on-screen keyboard. Start
 * fills defaults, loads the saved rows, inserts the score, clears "CurrentScore" and saves. Update
 * then shows the rows one by one, stores the typed name once the keyboard is done, and blinks the
 * new row. Back or Menu pauses the screen and opens a rating overlay, which resumes it through
 * ContinueFromPausedState.
 */
using UnityEngine;
using System;
using System.Collections;
using PreviewLabs;

public class LeaderboardController : MonoBehaviour {
	
	public TextMesh m_title;
	/// <summary>
	/// Start and Update index the lists with these arrays' indices, so m_names must not be longer
	/// than the lists (ten rows, or eleven after an insert), and m_scores must be at least as long
	/// as m_names.
	/// </summary>
	public TextMesh[] m_names = new TextMesh[10];
	public TextMesh[] m_scores = new TextMesh[10];
	
	/// <summary>
	/// Holds boxed ints, cast back with (int) on each read; m_listNames holds strings.
	/// </summary>
	private ArrayList m_listScores = new ArrayList();
	private ArrayList m_listNames = new ArrayList();
	
	public AudioClip m_buttonAudioClip;
	public AudioClip m_gameOverSoundAudioClip;
	
	public GameObject m_ratingScreenPrefab;
	public GameObject m_ratingScreenWithoutAdsPrefab;
	
	private int m_enablingIndex;
	private float m_enablingWaitTime;
	
	/// <summary>
	/// -1 means no new row this visit; any other value is the row that blinks and receives the
	/// typed name.
	/// </summary>
	private int m_currentlyInsertedIndex = -1;
	
	private TouchScreenKeyboard keyboard;
	private string inputText = "Your Name";
	
	private Color m_currentRowColor;
	private bool m_bPause;
	
	// Use this for initialization
	void Start () {
		m_currentRowColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		for(int i=0 ; i < m_names.Length ; i++) {
			m_names[i].renderer.enabled = false;
			m_scores[i].renderer.enabled = false;
		}
		
		// Defaults make sure ten rows exist even when nothing has been saved yet.
		for(int i=0 ; i < 10 ; i++) {
			m_listNames.Add("Your Name");
			m_listScores.Add(0);
		}
		
		LoadScoresFromPrefs();
		
		int currentScore = 0;
		if(PreviewLabs.PlayerPrefs.GetString("CurrentScore") != null) {
			
			// The game-over sound plays whenever a "CurrentScore" value exists, even when it is 0.
			if(SoundManager.IsSoundEnabled())
				AudioSource.PlayClipAtPoint(m_gameOverSoundAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
			
			currentScore = Convert.ToInt32(PreviewLabs.PlayerPrefs.GetString("CurrentScore"));
			if(currentScore > 0) {
				for(int i=0 ; i < m_listScores.Count ; i++) {
					// The list is ordered highest first, so the first row the score beats becomes
					// its slot, and a tie does not push a row down. With rows 50, 40, 30, a score
					// of 40 goes in at index 2. The list then has eleven rows, but only the first
					// ten are saved, so the last row drops off.
					if(currentScore > (int)m_listScores[i]) {
						m_listNames.Insert(i, "Your Name");
						m_listScores.Insert(i, currentScore);
						
						m_currentlyInsertedIndex = i;
						
						keyboard = TouchScreenKeyboard.Open(inputText);
						
						break;
					}
				}
				// The score is cleared whether or not it placed, so coming back to this scene
				// won't insert it a second time.
				PreviewLabs.PlayerPrefs.SetString("CurrentScore", "" + 0);
				SaveScoresIntoPrefs();
			}
		}
		
		for(int i=0 ; i < m_names.Length ; i++) {
			m_names[i].text = (string)(m_listNames[i]);
			m_scores[i].text = "" + (m_listScores[i]);
		}
		
		ShowHideButtons();
	}
	
	public void ShowHideButtons()
	{
		// When "ShowReplay" is 0 or missing, the menu button moves to x=2.5 and the replay button
		// to x=10.
		if(PreviewLabs.PlayerPrefs.GetInt("ShowReplay", 0) == 0) {
			GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
			for (int i=0; i<buttons.Length; i++)
			{
				if(buttons[i].name == "MenuButton")
					buttons[i].transform.position = new Vector3(2.5f, buttons[i].transform.position.y, buttons[i].transform.position.z);
				else if(buttons[i].name == "ReplayButton")
					buttons[i].transform.position = new Vector3(10.0f, buttons[i].transform.position.y, buttons[i].transform.position.z);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While paused, input, row reveal and blinking all stop until ContinueFromPausedState is
		// called.
		if(m_bPause == true)
			return;
		
		if( Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu) ) {
			m_bPause = true;
			EnableScoreLines(false);
			
			if(TGAds.SharedTGAds().m_apps.Count > 0)
				Instantiate(m_ratingScreenPrefab, m_ratingScreenPrefab.transform.position, m_ratingScreenPrefab.transform.rotation);
			else
				Instantiate(m_ratingScreenWithoutAdsPrefab, m_ratingScreenWithoutAdsPrefab.transform.position, m_ratingScreenWithoutAdsPrefab.transform.rotation);
			return;
		}
		
		HandleTouchActions();
		
		// enable each score line after each other
		if(m_enablingIndex < m_names.Length) {
			m_enablingWaitTime -= Time.deltaTime;
			if(m_enablingWaitTime < 0.0f) {
				m_names[m_enablingIndex].renderer.enabled = true;
				m_scores[m_enablingIndex].renderer.enabled = true;
				m_enablingIndex += 1;
				m_enablingWaitTime = 0.1f;
			}
		}
		
		if(m_currentlyInsertedIndex >= 0) {
			
			if(keyboard != null) {
				inputText = keyboard.text;
				// Once the keyboard is done, the name is saved and every row is redrawn; clearing
				// keyboard makes this happen only once, while the blinking goes on.
				if(keyboard.done) {
					m_listNames[m_currentlyInsertedIndex] = inputText;
					SaveScoresIntoPrefs();
					
					for(int i=0 ; i < m_names.Length ; i++) {
						m_names[i].text = (string)(m_listNames[i]);
						m_scores[i].text = "" + (m_listScores[i]);
					}
					
					keyboard = null;
				}
			}
			
			// Alpha rises by 0.01 each frame and wraps to 0 once it passes 1, so the row fades in
			// over about 100 frames and then starts over.
			m_currentRowColor.a += 0.01f;
			if(m_currentRowColor.a > 1.0f)
				m_currentRowColor.a = 0.0f;
			
			m_names[m_currentlyInsertedIndex].renderer.material.color = m_currentRowColor;
			m_scores[m_currentlyInsertedIndex].renderer.material.color = m_currentRowColor;
		}
	}
	
	void SaveScoresChangesFromUI()
	{
		for(int i=0 ; i < 10 ; i++) {
			m_listNames[i] = m_names[i].text;
			m_listScores[i] = Convert.ToInt32(m_scores[i].text);
		}
		
		SaveScoresIntoPrefs();
	}
	
	void LoadScoresFromPrefs()
	{
		for(int i=0 ; i < 10 ; i++) {
			// Each slot i uses the keys "TGHighScore{i}Name" and "TGHighScore{i}Score". A slot
			// keeps its default only when its name key is missing.
			if(PreviewLabs.PlayerPrefs.GetString("TGHighScore" + i + "Name") != null) {
				m_listNames[i] = PreviewLabs.PlayerPrefs.GetString("TGHighScore" + i + "Name");
				m_listScores[i] = PreviewLabs.PlayerPrefs.GetInt("TGHighScore" + i + "Score");
			}
		}
	}
	
	void SaveScoresIntoPrefs()
	{
		for(int i=0 ; i < 10 ; i++) {
			PreviewLabs.PlayerPrefs.SetString("TGHighScore" + i + "Name", (string)m_listNames[i]);
			PreviewLabs.PlayerPrefs.SetInt("TGHighScore" + i + "Score", (int)m_listScores[i]);
		}
		PreviewLabs.PlayerPrefs.Flush();
	}
	
		void HandleTouchActions() 
	{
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
				if(SoundManager.IsSoundEnabled())
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
				
				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				buttonState.TouchDown();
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
					
					if(hit.transform.name == "ReplayButton") {
						// The interstitial ad is requested before the new scene loads, and the
						// same happens for the menu button.
						InterstitialAds.ShowAds();
						Application.LoadLevel("GamePlay");
					}
					else if(hit.transform.name == "MenuButton") {
						InterstitialAds.ShowAds();
						Application.LoadLevel("Menu");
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
			for (int i=0; i<buttons.Length; i++)
			{
				ButtonState button = buttons[i].GetComponent<ButtonState>();
				if (button != null) 
					button.TouchUp();
			}	
	}
	
	public void ContinueFromPausedState()
	{
		m_bPause = false;
		EnableScoreLines(true);
	}
	
	/// <summary>
	/// Also hides or shows the title. Showing brings back all rows at once, even rows that the
	/// timed reveal has not reached yet.
	/// </summary>
	void EnableScoreLines(bool bEnable)
	{
		m_title.renderer.enabled = bEnable;
		
		for(int i=0 ; i < m_names.Length ; i++) {
			m_names[i].renderer.enabled = bEnable;
			m_scores[i].renderer.enabled = bEnable;
		}
	}
	
	public void OnApplicationQuit()
	{
		Utilities.EndSessionLog();
	}
	
}

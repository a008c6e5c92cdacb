/*
 * Runs one level of a sling game: it loads a level description from a Resources text file, spawns
 * the listed elements and a camera-parented row of spare balls, and gives the sling one ball at a
 * time. Touch or mouse input presses buttons or pans the camera between two end points, and pinch
 * events zoom it within limits. Public methods such as ThrowBall, AddPoints, RemoveElement and
 * CreateNewSlingBall update the shared ball, score and villain state. m_bPause and m_bGameOver
 * gate input and new balls. The level is completed when the villain count reaches zero, saving
 * progress and stars, or failed when no balls remain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class GameController :  MonoBehaviour, LevelInfo
{
	#region Public_Properties
	/// <summary>
	/// Offset along the rating screen's local y axis, applied after the screen is placed at the
	/// camera position when Escape or Menu opens it.
	/// </summary>
	public float m_xFarFromCameraForRating = -1.0f;
	public AudioClip m_buttonAudioClip;
	public GameObject m_ratingScreenPrefab;
	public GameObject m_ratingScreenWithoutAdsPrefab;
	public GameObject m_pauseScreenPrefab;
	public GameObject m_endPoint1;
	public GameObject m_endPoint2;
	/// <summary>
	/// Score earned in this level, raised through AddPoints and divided by m_totalPoints to rate
	/// the level.
	/// </summary>
	public float m_points = 0.0f;
	public float m_horizontalCameraSpeed = 1.0f;
	/// <summary>
	/// Units of camera z per unit of pinch delta; the result is clamped to
	/// m_minZoomAmount..m_maxZoomAmount.
	/// </summary>
	public float m_zoomSpeed = 0.08f;
	public float m_minZoomAmount = -35.0f;
	public float m_maxZoomAmount = -15.0f;
	public GameObject m_slingBallPrefab;
	/// <summary>
	/// Where the active ball waits for the sling; m_startSlingPointForDisplay is where the row of
	/// spare balls starts, with the balls 1.8 units apart.
	/// </summary>
	public Vector3 m_startSlingPointForCreation;
	public Vector3 m_startSlingPointForDisplay;
	public GameObject m_slingTie1;
	public GameObject m_slingTie2;
	/// <summary>
	/// Largest distance the camera moves per 0.02 s step of the pan back, so 1.0 gives up to about
	/// 50 units per second.
	/// </summary>
	public float m_initialTranslationCameraSpeed = 1.0f;
	public GameObject[] m_elementsPrefabs;
	public GameObject[] m_villainPrefabs;
	public GameObject m_levelElementsContainer;
	public TextMesh m_levelTextMesh;
	public TextMesh m_CountryTextMesh;
	public GameObject m_levelCompletedPrefab;
	public GameObject m_levelFailedPrefab;
	/// <summary>
	/// Lifetime passed to each ball and to the hammer dragger; a loaded level replaces it with its
	/// second field.
	/// </summary>
	public float m_timeToDie = 4.0f;
	/// <summary>
	/// Ball count written by GetAsString; play uses m_nSlingBalls instead.
	/// </summary>
	public int m_numberOfSlingBallsToSave;
	#endregion

	#region Private_Properties
	private Vector3 m_cameraOriginalPosition = Vector3.zero;
	/// <summary>
	/// True while the camera pan may run; a touch-down clears it, which ends
	/// DoInitialCameraAnimation at its next loop check.
	/// </summary>
	private bool m_bMoveCamera = true;
	private bool m_bPause = false;
	private bool m_bTrackMouse = false;
	private bool m_bDragStarted = false;
	/// <summary>
	/// Screen x of the previous drag sample, so each move pans by the change since the last frame
	/// rather than since the touch began.
	/// </summary>
	private float m_dragStartPointX = 0.0f;
	private GameObject m_currentSlingBall = null;
	private SlingBall m_currentSlingBallScript = null;
	/// <summary>
	/// Villains still alive: raised for each villain spawned in LoadLevel and lowered by
	/// RemoveElement; zero ends the level as completed.
	/// </summary>
	private int m_nVillains = 0;
	/// <summary>
	/// Once set, Update ignores all input and CreateSlingBall and ShowLevelFailed do nothing.
	/// </summary>
	private bool m_bGameOver = false;
	private bool m_moveCameraAlongWithBall = false;
	/// <summary>
	/// Spare balls not yet used, in display order; index 0 is the next one handed to the sling, and
	/// the number left adds to the star score.
	/// </summary>
	ArrayList m_slingballs = new ArrayList();
	private int m_nSlingBalls = 0;
	private int m_currentLevel = 1;
	/// <summary>
	/// Sum of the m_points of every spawned element, the denominator of the completion percentage.
	/// </summary>
	private int m_totalPoints = 0;
	/// <summary>
	/// Reused by the follow camera in Update instead of building a new vector each frame.
	/// </summary>
	private Vector3 m_cameraUpdateVector = Vector3.zero;
	#endregion

	#region PublicMethods
	/// <summary>
	/// When true, Start skips the level file and gives five balls, and the layout can be exported
	/// with GetAsString.
	/// </summary>
	public bool m_bCreateLevel;
	public Texture2D m_Moditexture;
	public Texture2D m_Rahultexture;
	public AudioClip m_GlassBreakClip;
	public AudioClip m_WoodHitClip;
	public AudioClip m_RockHitClip;
	public AudioClip m_LevelCompleteClip;
	public AudioClip m_LevelFailedClip;
	public AudioClip m_YelloMinionHitClip;
	public HammerDragger m_hammerDragger;
	public Sling m_sling;
#endregion
	
	#region ContolMethods
	/// <summary>
	/// The level is loaded before the spare balls are made because m_nSlingBalls comes from the
	/// file. Spare balls are parented to the camera so they stay in view, and made kinematic with
	/// colliders off so nothing hits them; CreateSlingBall then takes the first. With three balls,
	/// they sit at x offsets 0, 1.8 and 3.6, and two stay in the list. The camera jumps to
	/// m_endPoint2's x, and one second later the pan returns it to the saved position.
	/// </summary>
	void Start()
	{
		if(!m_bCreateLevel)
		{
			// Defaults to level 1 when no level is stored; the number also picks the resource
			// "Pack1/LevelN".
			m_currentLevel=PreviewLabs.PlayerPrefs.GetInt("CurrentLevel",1);
			LoadLevel("Pack1/Level" + m_currentLevel);
			m_levelTextMesh.text="Level:" + m_currentLevel;
			
			m_CountryTextMesh.text=GetPlaceNameForLevel(m_currentLevel);
			
		}
		else
		{
			m_nSlingBalls=5;
			m_levelTextMesh.text="Level:" + 0;
		}
		
		for(int i=0; i<m_nSlingBalls;i++)
		{
			GameObject slingBall = (GameObject)Instantiate(m_slingBallPrefab, new Vector3(m_startSlingPointForDisplay.x + 1.8f*i, m_startSlingPointForDisplay.y, m_startSlingPointForDisplay.z), m_slingBallPrefab.transform.rotation);
			slingBall.rigidbody.isKinematic = true;
			slingBall.transform.parent = Camera.main.transform;
			slingBall.GetComponent<SlingBall>().SetDisplayOnly(true);
			slingBall.collider.enabled=false;
			Transform hammerHandle=slingBall.transform.FindChild("HammerHandle");
			hammerHandle.collider.enabled=false;
			m_slingballs.Add(slingBall);
		}

		CreateSlingBall();

		// Saved before the camera jumps so the pan back knows where to return.
		m_cameraOriginalPosition = Camera.main.transform.position;
		Camera.main.transform.position = new Vector3(m_endPoint2.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);

		this.Invoke("WaitInitialTime", 1.0f);

		if(SoundManager.IsSoundEnabled())
		{
			this.audio.Play();
		}
		else
		{
			this.audio.Stop();
		}
	}
	
	/// <summary>
	/// Target of the one-second Invoke in Start; starts the pan back as a coroutine by name.
	/// </summary>
	void WaitInitialTime()
	{
		this.StartCoroutine("DoInitialCameraAnimation");
	}
	
	void Update()
	{
		// Pause and game over block all input, the back key included.
		if(m_bPause || m_bGameOver)
		{
			return;
		}
		
		// Escape or Menu pauses and shows one of two rating screens, chosen by whether the ads
		// object lists any apps; the screen is parented to the camera, and the frame returns
		// before any other input is handled.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			m_bPause = true;
			GameObject g = null;
			if(TGAds.SharedTGAds().m_apps.Count > 0) 
			{
				g = (GameObject)GameObject.Instantiate(m_ratingScreenPrefab, Camera.main.transform.position, Camera.main.transform.rotation * m_ratingScreenPrefab.transform.rotation);
			}
			else
			{
				g = (GameObject)GameObject.Instantiate(m_ratingScreenWithoutAdsPrefab, Camera.main.transform.position, Camera.main.transform.rotation * m_ratingScreenPrefab.transform.rotation);
			}
			g.transform.Translate( 0.0f, m_xFarFromCameraForRating, 0.5f);
			g.transform.parent = Camera.main.transform;
			
			return;
		}
		
		// While following a thrown ball, the camera x is set to the ball's x only when the ball is
		// ahead, so following never moves the camera back: camera at 10 and ball at 12 gives 12,
		// and the ball falling back to 11 leaves it at 12.
		if(m_moveCameraAlongWithBall && (m_currentSlingBall != null) && (m_hammerDragger.m_focusObj != null))
		{
			if(Camera.main.transform.position.x <= m_currentSlingBall.transform.position.x)
			{
				m_cameraUpdateVector.x = m_currentSlingBall.transform.position.x;
				m_cameraUpdateVector.y = Camera.main.transform.position.y;
				m_cameraUpdateVector.z = Camera.main.transform.position.z;
				Camera.main.transform.position = m_cameraUpdateVector;
			}
		}
		
		HandleTouchActions();
	}
	
	/// <summary>
	/// On Android, iPhone and WP8 only the first touch is read, and its phase picks the handler.
	/// Elsewhere the left mouse button stands in for it, and m_bTrackMouse makes every frame
	/// between press and release count as a move, with zero change when the mouse is still.
	/// </summary>
	void HandleTouchActions()
	{
		if((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.WP8Player))
		{
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					TouchDownAt(Input.GetTouch(0).position);
				}
				if(Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					TouchMovedAt(Input.GetTouch(0).position);
				}
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					TouchUpAt(Input.GetTouch(0).position);
				}

				if(Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				TouchDownAt(Input.mousePosition);

				m_bTrackMouse = true;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);

				m_bTrackMouse = false;
			}
			
			if(m_bTrackMouse)
			{
				TouchMovedAt(Input.mousePosition);
			}
		}
	}
	
	/// <summary>
	/// Any touch stops the pan back and starts a possible camera drag. A ray of up to 1000 units
	/// that hits a Button-tagged object presses it, plays the click if sound is on, and cancels the
	/// drag so pressing a button does not also pan.
	/// </summary>
	void TouchDownAt(Vector3 position)
	{
		m_bMoveCamera = false;

		m_bDragStarted = true;
		m_dragStartPointX = position.x;
		
		Ray ray = Camera.main.ScreenPointToRay(position);
		
		RaycastHit info;
		
		if(Physics.Raycast(ray, out info, 1000.0f))
		{
			if(info.transform.tag == "Button")
			{
				ButtonState bs = info.transform.GetComponent<ButtonState>();
				bs.TouchDown();
				if(SoundManager.IsSoundEnabled())
				{
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
				}
				
				m_bDragStarted = false;
			}
		}
	}
	
	/// <summary>
	/// Pans only while a drag is live, a ball is at the sling and the hammer dragger has no focus
	/// object. The camera moves opposite to the finger: a drag of +10 pixels at speed 1 moves the
	/// camera x by -10. A rightward drag is refused once m_endPoint1 is right of the camera, a
	/// leftward one once m_endPoint2 is left of it.
	/// </summary>
	void TouchMovedAt(Vector3 position)
	{
		if(m_bDragStarted && (m_currentSlingBall != null) && (m_hammerDragger.m_focusObj == null))
		{
			float deltaX=position.x - m_dragStartPointX;
			m_dragStartPointX = position.x;
			
			if(deltaX > 0.0f)
			{
				if(m_endPoint1.transform.position.x > Camera.main.transform.position.x)
				{
					return;
				}
			}
			else
			{
				if(m_endPoint2.transform.position.x < Camera.main.transform.position.x)
				{
					return;
				}
			}
			
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x - deltaX*m_horizontalCameraSpeed, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
	}
	
	/// <summary>
	/// Ends any drag, then opens the pause screen when the ray hits PauseButton and its ButtonState
	/// has m_bPressed set. Every Button-tagged object is then released, whatever the ray hit.
	/// </summary>
	void TouchUpAt(Vector3 position)
	{
		m_bDragStarted = false;
		
		Ray ray = Camera.main.ScreenPointToRay(position);
		
		RaycastHit info;
		
		if(Physics.Raycast(ray, out info, 1000.0f))
		{
			if(info.transform.tag == "Button")
			{
				ButtonState bs = info.transform.GetComponent<ButtonState>();
				
				if(bs.m_bPressed)
				{
					if(info.transform.name == "PauseButton")
					{
						m_bPause = true;
						
						GameObject g = (GameObject)GameObject.Instantiate(m_pauseScreenPrefab, Camera.main.transform.position, Camera.main.transform.rotation * m_pauseScreenPrefab.transform.rotation);
						g.transform.Translate( 0.0f, 0.0f, 16.6f);
					}
				}
			}
		}
		
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");

		foreach(GameObject obj in buttons)
		{
			ButtonState bs = obj.GetComponent<ButtonState>();

			if(bs != null)
			{
				bs.TouchUp();
			}
		}
	}

	/// <summary>
	/// A cancelled touch only releases every Button-tagged object.
	/// </summary>
	void TouchCanceled(Vector3 position)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		
		foreach(GameObject obj in buttons)
		{
			ButtonState bs = obj.GetComponent<ButtonState>();	
			if(bs != null)
			{
				bs.TouchUp();
			}
		}
	}

	//Level specified as follows: numberOfSlingBalls::timeToDie::element1tag%element1x%element1y%element1z%element1angle::element2tag%element2x%element2y%element2z%element2angle
	bool LoadLevel(string level)
	{
		// The resource's lines are joined with no separator, so line breaks carry no meaning and
		// only "::" and "%" split fields. Field 0 is the ball count, field 1 the time to die, and
		// each later field is an element of exactly five %-separated values; others are logged and
		// skipped. Example: "3::4.5::Tag%1%2%0%0" gives three balls, 4.5 seconds and one element
		// at (1, 2, 0). Returns false when the resource cannot be loaded.
		string _data = string.Empty;
		
		TextAsset textAsset = (TextAsset)Resources.Load(level, typeof(TextAsset));
		
		if (textAsset == null) 
		{
			Debug.Log(string.Empty + level + ".txt not found or not readable");
			return false;
		}
		StringReader reader;
		reader = new StringReader(textAsset.text);
		
		if(reader == null)
		{
			Debug.Log(string.Empty + level + ".txt not found or not readable");
			return false;
		}
		else
		{
			string line;
			do
			{
				line = reader.ReadLine();
				if (line != null) 
				{
					_data += line;
				}
			}while(line != null);
		}
		
		string[] seperators = new string[] 
		{
			"::"
		};

		string[] seperators2 = new string[] 
		{
			"%"
		};
		
		string[] splits = _data.Split(seperators, System.StringSplitOptions.RemoveEmptyEntries);
		int i;
		for(i = 0; i < splits.Length; i++)
		{
			ArrayList fields = new ArrayList();
			string s = splits[i];
			Debug.Log (s);

			if(i == 0)
			{
				m_nSlingBalls = Convert.ToInt32(s);
			}
			else if(i == 1)
			{
				// Invariant culture makes "4.5" parse the same on devices whose locale uses a
				// comma decimal.
				m_timeToDie = (float)Convert.ToDouble(s, CultureInfo.InvariantCulture);
			}
			else
			{
				string[] splits2 = s.Split(seperators2, System.StringSplitOptions.RemoveEmptyEntries);
				
				if(splits2.Length == 5)
				{
					string elementTag = splits2[0];
					Vector3 pos = Vector3.zero;
					pos.x = (float)Convert.ToDouble(splits2[1], CultureInfo.InvariantCulture);
					pos.y = (float)Convert.ToDouble(splits2[2], CultureInfo.InvariantCulture);
					pos.z = (float)Convert.ToDouble(splits2[3], CultureInfo.InvariantCulture);
					float angle = (float)Convert.ToDouble(splits2[4], CultureInfo.InvariantCulture);
					Debug.Log("elementTag = " + elementTag );

					// A tag counts as a villain when any villain prefab carries it, but the
					// spawned object comes from m_elementsPrefabs, so a villain tag must appear in
					// both arrays.
					bool bVillain = false;
					for(int a = 0; a < m_villainPrefabs.Length; a++)
					{
						GameObject p = m_villainPrefabs[a];
						if(p.tag == elementTag)
						{
							bVillain = true;
							m_nVillains++;
							break;
						}
				}
				GameObject prefab = null;
				for(int a = 0; a < m_elementsPrefabs.Length; a++)
				{
					GameObject p = m_elementsPrefabs[a];
					if(p.tag == elementTag)
					{
						prefab = m_elementsPrefabs[a];
						break;
					}
				}
				Quaternion rot = prefab.transform.rotation;
				rot.z = angle;
					GameObject elem = (GameObject)Instantiate(prefab, pos, rot);
					elem.transform.parent = m_levelElementsContainer.transform;
					if(bVillain)
					{
						// selectedmode 1 or 2 swaps the villain's texture for one of the two
						// assigned textures; any other value keeps the prefab's own.
						if( PreviewLabs.PlayerPrefs.GetInt("selectedmode") == 1 )
						{
							elem.renderer.material.mainTexture = m_Rahultexture;
						}
						else if( PreviewLabs.PlayerPrefs.GetInt("selectedmode") == 2 )
						{
							elem.renderer.material.mainTexture = m_Moditexture;
						}					}

					// Each element's points add to the level total used for the star percentage.
					m_totalPoints += (int)elem.GetComponent<Element>().m_points;
				}
				else
				{
					Debug.Log("Some thing wrong in the creation of this level");
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Builds a string in LoadLevel's format from the object named LevelElements: ball count, time
	/// to die, then one tag%x%y%z%angle entry per descendant. GetComponentsInChildren includes the
	/// container itself, which the name check skips, and SubCollider objects are left out. The
	/// header is written first, so the length check always adds "::" before an entry.
	/// </summary>
	public string GetAsString()
	{
		string _data = string.Empty;
		
		GameObject theGameObj = GameObject.Find("LevelElements");
		if(theGameObj != null)
		{
			_data += string.Empty + m_numberOfSlingBallsToSave;
			_data += "::" + m_timeToDie.ToString(CultureInfo.InvariantCulture);
			
			Transform[] trans = theGameObj.GetComponentsInChildren<Transform>();
			for(int i = 0; i < trans.Length; i++)
			{
				GameObject g = trans[i].gameObject;

				if (g.tag == "SubCollider") // skip the sub collider
					continue;

				if(g.name == "LevelElements")
					continue;
					
				if(_data.Length != 0)
				{
					_data += "::";
				}
				
				// Invariant culture here matches LoadLevel's parsing, so the string reloads the
				// same on any locale.
				_data += g.tag + "%" + g.transform.position.x.ToString(CultureInfo.InvariantCulture) + "%" + g.transform.position.y.ToString(CultureInfo.InvariantCulture) + "%" + g.transform.position.z.ToString(CultureInfo.InvariantCulture) + "%" + g.transform.rotation.z.ToString(CultureInfo.InvariantCulture);
			}
		}
		
		Debug.Log("levelString: " + _data);
		
		return _data;
	}
	
	/// <summary>
	/// Clears only the pause flag; any pause or rating screen stays where it is.
	/// </summary>
	public void ContinueFromPausedState()
	{
		m_bPause = false;
	}
	
	/// <summary>
	/// Re-reads the sound setting and starts or stops the background audio to match, as Start does.
	/// </summary>
	public void WorkOnBackgroundSounds()
	{
		if(SoundManager.IsSoundEnabled())
		{
			this.audio.Play();
		}
		else
		{
			this.audio.Stop();
		}
	}

	public void OnApplicationQuit()
	{
		Utilities.EndSessionLog();
	}

	/// <summary>
	/// Clearing both references stops the follow camera in Update and drags in TouchMovedAt until
	/// CreateSlingBall assigns a new ball.
	/// </summary>
	public void CurrentSlingBallDied()
	{
		m_currentSlingBall = null;
		m_currentSlingBallScript = null;
	}
	#endregion
		
	#region Gesture Methods

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static event from calling this
	/// handler while the object is disabled or destroyed.
	/// </summary>
	void OnEnable()
	{
		// register event handler to receive pinch events
		FingerGestures.OnPinchMove += FingerGestures_OnPinchMove;
	}
	
	void OnDisable()
	{
		FingerGestures.OnPinchMove -= FingerGestures_OnPinchMove;
	}

	/// <summary>
	/// Moves the camera z by m_zoomSpeed times the pinch delta, then clamps it: z -20, delta 100
	/// and speed 0.08 give -12, clamped to the -15 maximum. Only pause blocks zooming, not game
	/// over.
	/// </summary>
	void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		if(m_bPause)
		{
			return;
		}
		
		Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + m_zoomSpeed*delta);
		
		if(Camera.main.transform.position.z > m_maxZoomAmount)
		{
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, m_maxZoomAmount);
		}
		else if(Camera.main.transform.position.z < m_minZoomAmount)
		{
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, m_minZoomAmount);
		}
	}
	#endregion
	
	public void AddPoints(float points)
	{
		// The total is kept for the whole level and read by ShowLevelCompleted.
		m_points += points;
	}
	
	public void RemoveElement(string elementTag)
	{
		// Any removed element ends camera following and clears the dragger's focus, but only a tag
		// found among the villain prefabs lowers the count. The last villain sets m_bGameOver at
		// once and shows the completed screen five seconds later; the early flag keeps
		// CreateSlingBall and ShowLevelFailed from acting in between.
		if(m_bGameOver)
		{
			return;
		}

		m_moveCameraAlongWithBall = false;
		m_hammerDragger.m_focusObj = null;
		
		for(int a = 0; a < m_villainPrefabs.Length; a++)
		{
			GameObject p = m_villainPrefabs[a];
			if(p.tag == elementTag)
			{
				m_nVillains--;
				break;
			}
		}

		Debug.Log("element killed : " + elementTag );

		if(m_nVillains == 0)
		{
			m_bGameOver = true;
			this.Invoke("ShowLevelCompleted", 5.0f);
		}
	}
	
	/// <summary>
	/// Takes the first spare ball, turns its colliders back on, detaches it from the camera, and
	/// parks it kinematic at the creation point. It then wires the ball to the sling ties, time to
	/// die, sling and dragger. With no spare balls left it schedules the failed screen after three
	/// seconds instead; if the last villain dies in that time, the game-over flag makes
	/// ShowLevelFailed return.
	/// </summary>
	void CreateSlingBall()
	{
		if(m_bGameOver)
		{
			return;
		}
		
		if(m_slingballs.Count == 0)
		{
			this.Invoke("ShowLevelFailed", 3.0f);
		}
		else
		{
			m_currentSlingBall = (GameObject)m_slingballs[0];
			m_currentSlingBall.collider.enabled=true;
			Transform hammerHandle=m_currentSlingBall.transform.FindChild("HammerHandle");
			hammerHandle.collider.enabled=true;
			m_slingballs.RemoveAt(0);
			
			m_currentSlingBall.transform.parent = null;
			
			m_currentSlingBall.transform.position = m_startSlingPointForCreation;
			m_currentSlingBall.rigidbody.isKinematic = true;
			

			m_currentSlingBallScript = m_currentSlingBall.GetComponent<SlingBall>();
			m_currentSlingBallScript.m_slingTiePoint1 = m_slingTie1;
			m_currentSlingBallScript.m_slingTiePoint2 = m_slingTie2;
			m_currentSlingBallScript.SetDisplayOnly(false);
			m_currentSlingBallScript.m_timeToDie = m_timeToDie;
			
			m_sling.AssignNewHammer(m_currentSlingBall);

			m_hammerDragger.m_timeToDie = m_timeToDie;
			m_hammerDragger.SetDisplayOnly(false);
		}
	}

	/// <summary>
	/// Starts following the ball and sets m_bMoveCamera again, so a later DoInitialCameraAnimation
	/// can run.
	/// </summary>
	public void BallThrown()
	{
		m_moveCameraAlongWithBall = true;
		m_bMoveCamera = true;
	}

	/// <summary>
	/// Same camera state as BallThrown, and also launches the hammer through the sling with the
	/// given force.
	/// </summary>
	public void ThrowBall(Vector3 force)
	{
		m_moveCameraAlongWithBall = true;
		m_bMoveCamera = true;
		m_sling.LaunchHammer(force);
	}

	public void SlingHitToSomething()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_YelloMinionHitClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
		}
	}
	
	/// <summary>
	/// Invoke can fire after the last villain has died, so this guard keeps a completed level from
	/// also showing as failed.
	/// </summary>
	void ShowLevelFailed()
	{
		if(m_bGameOver)
		{
			return;
		}
		
		audio.Stop();
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_LevelFailedClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
		}
		
		m_bGameOver = true;
		

		GameObject g = (GameObject)GameObject.Instantiate(m_levelFailedPrefab, Camera.main.transform.position, Camera.main.transform.rotation * m_levelFailedPrefab.transform.rotation);
		g.transform.Translate( 0.0f, 1.5f, 16.5f);
		g.transform.parent = Camera.main.transform;
	}
	
	/// <summary>
	/// The highest completed level and this level's best stars are each saved only when higher than
	/// the stored value, while CurrentStars always gets this run's rating. The percentage is points
	/// over total points, plus 10 per unused ball, truncated: 800 of 1000 with two balls left gives
	/// 80 + 20 = 100, three stars; 600 of 1000 with none gives 60, one star; 50 or less gives none.
	/// </summary>
	void ShowLevelCompleted()
	{
		m_bGameOver = true;
		
		int completedLevelsInPack1 = PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack1", 1);
		if(m_currentLevel > completedLevelsInPack1)
		{
			PreviewLabs.PlayerPrefs.SetInt("LevelsCompletedInPack1", m_currentLevel);
		}
		
		audio.Stop();
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_LevelCompleteClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
		}
		
		int prevStars = PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack1_" + m_currentLevel + "_Stars", 0);
		int currentStars = 0;
		int pointsInPercentage = (int)((m_points/m_totalPoints)*100.0f + (m_slingballs.Count*10));
		
		if(pointsInPercentage > 90)
		{
			currentStars = 3;
		}
		else if(pointsInPercentage > 70)
		{
			currentStars = 2;
		}
		else if(pointsInPercentage > 50)
		{
			currentStars = 1;
		}
		
		Debug.Log ("m_totalPoints = " + m_totalPoints + "    m_points = " + m_points + "    pointsInPercentage = " + pointsInPercentage);
		
		if(currentStars > prevStars)
		{
			PreviewLabs.PlayerPrefs.SetInt("LevelsCompletedInPack1_" + m_currentLevel + "_Stars", currentStars);
		}
		
		PreviewLabs.PlayerPrefs.SetInt("CurrentStars", currentStars);
		PreviewLabs.PlayerPrefs.Flush();
		
		GameObject g = (GameObject)GameObject.Instantiate(m_levelCompletedPrefab, Camera.main.transform.position, Camera.main.transform.rotation * m_levelCompletedPrefab.transform.rotation);
		g.transform.Translate( 0.0f, 1.5f, 16.5f);
		g.transform.parent = Camera.main.transform;
	}
	
	/// <summary>
	/// Puts the next ball at the sling and restarts the pan back to m_cameraOriginalPosition; it
	/// moves only if m_bMoveCamera is still true, as after a throw.
	/// </summary>
	public void CreateNewSlingBall()
	{		
		CreateSlingBall();
		this.StartCoroutine("DoInitialCameraAnimation");
	}
	
	/// <summary>
	/// Copies the camera z into the target so the current zoom is kept. It then steps toward the
	/// target every 0.02 seconds by at most m_initialTranslationCameraSpeed, snapping once within
	/// 0.2 units, and stops on arrival or when a touch clears m_bMoveCamera. From 20 units away at
	/// speed 1 it takes 20 steps, about 0.4 seconds.
	/// </summary>
	IEnumerator DoInitialCameraAnimation()
	{
		m_cameraOriginalPosition.z = Camera.main.transform.position.z;
		
		while(m_bMoveCamera)
		{
			Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, m_cameraOriginalPosition, m_initialTranslationCameraSpeed);
			
			if(Vector3.Distance(Camera.main.transform.position, m_cameraOriginalPosition) < 0.2f)
			{
				Camera.main.transform.position = m_cameraOriginalPosition;
				m_bMoveCamera = false;
				break;
			}
			
			yield return new WaitForSeconds(0.02f);
		}
	}

	/// <summary>
	/// Maps levels 1 to 40 to the name shown with the level number; any other level shows an empty
	/// name.
	/// </summary>
	string GetPlaceNameForLevel(int level)
	{
	string placeName="";
		switch (level) {
		case 1:
			placeName="Gujarat";
			break;
		case 2:
			placeName="Delhi";
			break;
		case 3:
			placeName="Rajasthan";
			break;
		case 4:
			placeName="Uttar Pradesh";
			break;
		case 5:
			placeName="Bihar";
			break;
		case 6:
			placeName="Karnataka";
			break;
		case 7:
			placeName="Maharashtra";
			break;
		case 8:
			placeName="Andra Pradesh";
			break;
		case 9:
			placeName="Tamil Nadu";
			break;
		case 10:
			placeName="Orissa";
			break;
		case 11:
			placeName="Madhya Pradesh";
			break;
		case 12:
			placeName="Punjab";
			break;
		case 13:
			placeName="Haryana";
			break;
		case 14:
			placeName="Karnataka";
			break;
		case 15:
			placeName="Jharkhand";
			break;
		case 16:
			placeName="West Bengal";
			break;
		case 17:
			placeName="Uttar Khand";
			break;
		case 18:
			placeName=" Kerala";
			break;
		case 19:
			placeName="J & K";
			break;
		case 20:
			placeName="Goa";
			break;
		case 21:
			placeName="Mizoram";
			break;
		case 22:
			placeName="Assam";
			break;
		case 23:
			placeName="Nagaland";
			break;
		case 24:
			placeName="Sikkim";
			break;
		case 25:
			placeName="Arunachal Pradesh";
			break;
		case 26:
			placeName="Chhattisgarh";
			break;
		case 27:
			placeName="Himachal Pradesh";
			break;
		case 28:
			placeName="Pondicherry";
			break;
		case 29:
			placeName="Diu Daman";
			break;
		case 30:
			placeName="Manipur";
			break;
		case 31:
			placeName="Meghalaya";
			break;
		case 32:
			placeName="Tripura";
			break;
		case 33:
			placeName="Andaman and Nicobar";
			break;
		case 34:
			placeName="Chandigarh";
			break;
		case 35:
			placeName="Dadar and Nagar";
			break;
		case 36:
			placeName="Lakshadweep";
			break;
		case 37:
			placeName="Mumbai";
			break;
		case 38:
			placeName="Chennai";
			break;
		case 39:
			placeName="Calcutta";
			break;
		case 40:
			placeName="Bengaluru";
			break;
		default:
			break;

		}
		return placeName;
	}

}

/*
 * Lets the player drag this object around m_slingTiePoint1 and release it to throw a ball. Input
 * is read only after SetDisplayOnly(false) has been called and stops between a release and the
 * reset that follows it. HandleTouchActions sends touch or mouse input to TouchDownAt,
 * TouchMovedAt and TouchUpAt. While dragging, the object is kept within m_Radius of the tie point
 * in the XY plane, the distance goes to m_sling, and the four line points are rewritten. On
 * release, a force goes to GameController.ThrowBall, and after m_timeToDie seconds AskToCreateNew
 * puts the object back at its starting position.
 */
using UnityEngine;

public class HammerDragger : MonoBehaviour {
	public GameObject m_slingTiePoint1;
	public GameObject m_slingTiePoint2;
	public SphereCollider m_sphereCollider;
	
	public Sling m_sling;
	private float m_Dist;
	/// <summary>
	/// Largest allowed drag distance, in world units, from m_slingTiePoint1; a drag past it is
	/// pulled back onto a circle of this radius.
	/// </summary>
	private float m_Radius = 12.0f;
	
	private Vector3 m_MousePos;
	private Vector3 m_ScreenMouse;
	private Vector3 m_MouseOffset;
	private bool m_bHoldingLauncher;
	public GameObject m_focusObj;
	private VectorLine m_line;
	
	/// <summary>
	/// Starts true, so Update ignores all input until SetDisplayOnly(false) is called.
	/// </summary>
	private bool m_bDisplayOnly = true;
	/// <summary>
	/// Set on release so a second drag or throw can't begin; AskToCreateNew clears it after
	/// m_timeToDie seconds.
	/// </summary>
	private bool m_bReleased;
	/// <summary>
	/// Passed to m_line when the line is created. Entries 1 and 2 both hold the dragger position,
	/// so the points run from tie point 1 to the dragger to tie point 2.
	/// </summary>
	private Vector3[] m_linePoints = new Vector3[4]{Vector3.zero,
												     Vector3.zero,
													 Vector3.zero,
													 Vector3.zero
													 };
	private float m_sphereColliderRadius;
	
	/// <summary>
	/// Seconds from release until AskToCreateNew resets the dragger.
	/// </summary>
	public float m_timeToDie = 4.0f;
	
	/// <summary>
	/// The mouse gives no per-frame move event, so this stays true from button down to button up
	/// and makes TouchMovedAt run every frame in between.
	/// </summary>
	private bool m_bTrackMouse;
	private Vector3 m_initialPosition;
	
	// Use this for initialization
	void Start () {
		// Kept so that AskToCreateNew can return the dragger here after each throw.
		m_initialPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_bDisplayOnly)
			return;
		
		if( m_bReleased ) 
			return;
		
		HandleTouchActions();
	}

	void HandleTouchActions() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.WP8Player) {
			if(Input.touchCount > 0) {
				if(Input.GetTouch(0).phase == TouchPhase.Began) {
					TouchDownAt(Input.GetTouch(0).position);
				}
				if(Input.GetTouch(0).phase == TouchPhase.Moved) {
					TouchMovedAt(Input.GetTouch(0).position);
				}
				if(Input.GetTouch(0).phase == TouchPhase.Ended) {
					TouchUpAt(Input.GetTouch(0).position);
				}
				if(Input.GetTouch(0).phase == TouchPhase.Canceled) {
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}
		else {
			if(Input.GetMouseButtonDown(0)) {
				TouchDownAt(Input.mousePosition);
				m_bTrackMouse = true;
			}
			if(Input.GetMouseButtonUp(0)) {
				TouchUpAt(Input.mousePosition);
				m_bTrackMouse = false;
			}
			if(m_bTrackMouse)
				TouchMovedAt(Input.mousePosition);
		}
	}

	void TouchDownAt(Vector3 position) 
	{
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10000.0f)) {
        	Debug.Log("Hit into " + hit.transform.gameObject.tag);
			if(hit.transform.gameObject.tag=="HammerDragger") {
				m_bHoldingLauncher=true;
				m_focusObj=hit.transform.gameObject;
			}
        }
    }
	
	void TouchMovedAt(Vector3 position) 
	{
        // m_focusObj is set only when a raycast hits an object tagged "HammerDragger", and
        // AskToCreateNew clears it, so a drag must begin on such an object.
        if (m_focusObj) {
			m_MousePos = position; // mouse position on screen
			// The depth given is the z distance from the camera to this object, so the screen
			// point is placed on the object's own z plane.
			m_ScreenMouse = Camera.main.ScreenToWorldPoint(new Vector3(m_MousePos.x,m_MousePos.y,transform.position.z-Camera.main.transform.position.z));
			m_MouseOffset = m_ScreenMouse-m_slingTiePoint1.transform.position;
			
			transform.position = new Vector3(m_ScreenMouse.x, m_ScreenMouse.y,transform.position.z);
			m_Dist=Vector2.Distance(new Vector2(transform.position.x,transform.position.y),new Vector2(m_slingTiePoint1.transform.position.x,m_slingTiePoint1.transform.position.y));
			
			// The distance is reported before the clamp below, so the sling can receive values
			// larger than m_Radius.
			m_sling.SetDragDist(m_Dist);
	
			// Example with equal z and the tie point at (0,0): a pointer at (15,20) is 25 away,
			// which is more than 12, so the object moves to the direction (0.6,0.8) times 12, that
			// is (7.2,9.6).
			if (m_Dist>m_Radius) {
				Vector3 normPos=m_MouseOffset.normalized;
				transform.position=new Vector3(normPos.x*m_Radius+m_slingTiePoint1.transform.position.x,normPos.y*m_Radius+m_slingTiePoint1.transform.position.y,transform.position.z);
			} else {
				transform.position=new Vector3(m_ScreenMouse.x,m_ScreenMouse.y,transform.position.z);
			}
			
			 m_linePoints[0] = m_slingTiePoint1.transform.position;
			 m_linePoints[1] = transform.position;
			 m_linePoints[2] = transform.position;
			 m_linePoints[3] = m_slingTiePoint2.transform.position;
		}
 	}
	
	void TouchUpAt(Vector3 position) 
	{
		// Only acts when the touch that began started on a dragger, so releases anywhere else are
		// ignored.
		if(m_bHoldingLauncher) {
			//get force value
			float dragDistance=Vector3.Distance(transform.position,m_slingTiePoint1.transform.position);
			Vector3 direction=(m_slingTiePoint1.transform.position-transform.position);
			// direction already has length dragDistance, so the force grows with the square of the
			// pull. A 12-unit pull gives a magnitude of 12*12*46 = 6624, pointing from the dragger
			// back toward tie point 1.
			Vector3 scaledDirection=direction*dragDistance*46.0f;
			
			Vector.ZeroPointsInLine(m_line);
			
			m_bHoldingLauncher=false;
			
			// The reset is scheduled here; until it runs, m_bReleased makes Update skip all input.
			Invoke("AskToCreateNew", m_timeToDie);
			
			m_bReleased = true;
			GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().ThrowBall(scaledDirection);
		}
	}
	
	/// <summary>
	/// A canceled touch is handled as a release, so it still throws if a drag was in progress.
	/// </summary>
	void TouchCanceled(Vector3 position) {
		TouchUpAt(position);
	}
	
	public void SetDisplayOnly(bool bDisplayOnly) {
		m_bDisplayOnly = bDisplayOnly;
		
		// The line is built only on the first call that turns input on; later calls only change
		// the flag.
		if(m_bDisplayOnly == false) {
			if(m_line == null) {
				VectorManager.useDrawLine3D = true;
				Color color = new Color(0.0f, 0.0f, 1.0f);
				// Blue is the default; a stored "selectedmode" of 1 or 2 selects one of two other
				// colours.
				if(PreviewLabs.PlayerPrefs.GetInt("selectedmode") == 1)
					color = new Color(1.0f, 0.3f, 0.0f);
				else if(PreviewLabs.PlayerPrefs.GetInt("selectedmode") == 2)
					color = new Color(1.0f, 1.0f, 1.0f);
				m_line = new VectorLine("MyLine", m_linePoints, null, 4);
				Vector.SetColor(m_line, color);
				
				// The initial points run from tie point 1 to the dragger's current position to tie
				// point 2, with no bend yet.
				m_linePoints[0] = m_slingTiePoint1.transform.position;
				m_linePoints[1] = transform.position;
				m_linePoints[2] = transform.position;
				m_linePoints[3] = m_slingTiePoint2.transform.position;
				
			}
		}
	}
	
	void AskToCreateNew()
	{
		m_bReleased = false;
		
		m_focusObj = null;
		
		transform.position = m_initialPosition;
	}
	
}

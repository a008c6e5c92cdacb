/*
 * Marks a launched projectile: SetupCleanUp, which Sling calls on release, schedules
 * AskToCreateNew after m_timeToDie seconds (4 by default). AskToCreateNew schedules this object's
 * destruction one second later and tells the object tagged GameController that the ball died and a
 * new one is needed. Collisions are reported to that controller as they happen.
 */
using UnityEngine;

public class SlingBall : MonoBehaviour
{
    public GameObject m_slingTiePoint1;
    public GameObject m_slingTiePoint2;

    public GameObject m_slingjoin;
    public GameObject m_slingjoin2;

    public Texture2D m_elasticTexture;
    public float m_timeToDie = 4.0f;

    public AudioClip m_CatapeltStrechClip;
    public AudioClip m_CatapeltStrech1Clip;
    public AudioClip m_MinionLaunchClip;

    private float m_timeSinceLastPlayedClip;
    private float m_Radius = 15;
    private float m_Dist;
    private Vector3 m_MousePos;
    private Vector3 m_ScreenMouse; 
    private Vector3 m_MouseOffset;
    private bool m_bHoldingLauncher = false;

    public GameObject m_focusObj;
    private bool m_bReleased = false;

    private bool m_bDisplayOnly = true;

    private bool m_bTrackMouse = false;
    
    // Use this for initialization
    void Start ()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bDisplayOnly)
        {
            return;
        }

        if (m_bReleased)
        {
            return;
        }
    }

    public void SetDisplayOnly(bool bDisplayOnly)
    {
        m_bDisplayOnly = bDisplayOnly;
    }


    // For clean up
    void AskToCreateNew()
    {
        m_focusObj = null;

        Object.Destroy(this.gameObject, 1);

        // The old ball is reported dead before a new one is requested, and the old object still
        // exists for another second.
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().CurrentSlingBallDied();
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().CreateNewSlingBall();   
    }

    void OnCollisionEnter(Collision collision)
    {
        // Each contact triggers one report, so repeated bounces send repeated calls.
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().SlingHitToSomething();
    }


    public void SetupCleanUp()
    {
        Invoke("AskToCreateNew", m_timeToDie);
    }
}

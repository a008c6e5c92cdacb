/*
 * Holds a hammer on the hand, turns the hand as the player drags, and on launch swings the hand
 * back before releasing the hammer into physics with the stored force. AssignNewHammer restores
 * the rotation saved in Start, and the reference is cleared after each throw, so AssignNewHammer
 * must run before the next LaunchHammer.
 */
using UnityEngine;
using System.Collections;


public class Sling : MonoBehaviour
{
    public GameObject m_hammer;
    public GameObject m_hand;
    private Quaternion m_initialHandRotation;
    private Vector3 m_currentForceApplied;

    public float m_speedHammerReturn  = 1.0f;
    public AudioClip m_HammerLaunchedClip;
    // Use this for initialization
    void Start ()
    {
        m_initialHandRotation = m_hand.transform.rotation;
    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    public void SetDragDist(float dragDist)
    {
        Debug.Log("dragDist: " + dragDist);
        // The hand turns 12 degrees per unit of drag with a cap of 160, so a drag of 5 gives 60
        // and 20 gives 240, capped to 160.
        float rot = dragDist * 12.0f;
        if (rot > 160)
        {
            rot = 160;
        }
        m_hand.transform.rotation = Quaternion.Euler(0, 0, rot);

    }

    public void AssignNewHammer(GameObject hammer)
    {
        m_hand.transform.rotation = m_initialHandRotation;

        m_hammer = hammer;
        m_hammer.transform.parent = m_hand.transform;
    }

    public void LaunchHammer(Vector3 force)
    {
        m_currentForceApplied = force;

        StartCoroutine("SwingBackAndRelease");
    }

    IEnumerator SwingBackAndRelease()
    {
        float previousZ = m_hand.transform.rotation.eulerAngles.z;
        // The angle drops by 0.02 × m_speedHammerReturn degrees about every 0.02 s until it
        // reaches 70, and a start at or below 70 releases at once. eulerAngles.z stays within
        // 0–360, so a rise means it wrapped past zero, which ends the loop.
        while(m_hand.transform.rotation.eulerAngles.z > 70)
        {
            previousZ = m_hand.transform.rotation.eulerAngles.z;
            m_hand.transform.rotation = Quaternion.Euler(0, 0, m_hand.transform.rotation.eulerAngles.z -  m_speedHammerReturn * 0.02f);

            if (previousZ < m_hand.transform.rotation.eulerAngles.z)
            {
                break;
            }


            yield return new WaitForSeconds(0.02f);
            
        }
        
        if (SoundManager.IsSoundEnabled())
        {
            AudioSource.PlayClipAtPoint(m_HammerLaunchedClip, new Vector3(0, 0, Camera.main.transform.position.z));
        }
        m_hammer.transform.parent = null;

        // These constraints keep the flight in the XY plane, spinning only about Z.
        m_hammer.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        m_hammer.rigidbody.useGravity = true;
        m_hammer.rigidbody.isKinematic = false;


        m_hammer.rigidbody.mass = 2.0f;
        m_hammer.rigidbody.AddForce(m_currentForceApplied);
        m_hammer.GetComponent<SlingBall>().SetupCleanUp();
        m_hammer = null;
    }
}

// Stand-in for the FingerGestures plug-in's pinch gesture: a component placed in a scene that raises
// OnPinchMove, with the change in pixels, whenever the distance between two touches changes.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

	public static event PinchMoveEventHandler OnPinchMove;

	float m_lastDistance = -1.0f;

	void Update()
	{
		if (Input.touchCount < 2)
		{
			m_lastDistance = -1.0f;
			return;
		}
		Vector2 finger1 = Input.GetTouch(0).position;
		Vector2 finger2 = Input.GetTouch(1).position;
		float distance = Vector2.Distance(finger1, finger2);
		// A finger that comes down starts a new pinch.
		bool began = Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began;
		if (!began && m_lastDistance >= 0.0f && distance != m_lastDistance && OnPinchMove != null)
		{
			OnPinchMove(finger1, finger2, distance - m_lastDistance);
		}
		m_lastDistance = distance;
	}
}

using UnityEngine;

/// <summary>
/// A level element: when something collides with it, it gives its points, reports its tag to the
/// GameController and breaks.
/// </summary>
public class Element : MonoBehaviour
{
	public float m_points;

	void OnCollisionEnter(Collision collision)
	{
		GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		gameController.AddPoints(m_points);
		gameController.RemoveElement(gameObject.tag);
		Object.Destroy(gameObject);
	}
}

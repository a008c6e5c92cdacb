/*
 * Keeps two text meshes showing the same label and reads it back from the first one.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	
	public TextMesh m_label1;
	public TextMesh m_label2;
	
	public void SetText(string text) {
		m_label1.text = text;
		m_label2.text = text;
	}
	
	public string GetText() {
		return m_label1.text;
	}
}

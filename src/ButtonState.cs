using UnityEngine;

/// <summary>
/// Two-texture button: normal buttons swap textures while held, toggle buttons show state 1 or 2.
/// </summary>
public class ButtonState : MonoBehaviour
{
    public bool m_bPressed = false;
    public Texture2D m_texture1;
    public Texture2D m_texture2;

    public bool m_isToggle = false;
    public int m_state = 1;         // State only valid for toggle buttons

    // Use this for initialization
    void Awake()
    {
        if (m_texture1)
        {
            // material is this renderer's own copy, so buttons sharing a material asset keep their
            // own texture.
            gameObject.renderer.material.mainTexture = m_texture1;
        }
    }

    public void TouchDown()
    {
        m_bPressed = true;
        
        // Toggle buttons keep their state picture while held; only plain buttons show the pressed
        // texture.
        if (!m_isToggle && m_texture2)
        {
            gameObject.renderer.material.mainTexture = m_texture2; 
        }
    }

    public void TouchUp()
    {
        if (!m_isToggle)
        {
            if (m_texture1)
            {
                gameObject.renderer.material.mainTexture = m_texture1; 
            }
        }
        else if(m_isToggle && m_bPressed)
        {
            
        }

        // Cleared last so the pressed check in TouchUpAt has already run.
        m_bPressed = false;   
    }

    public void SetState(int state)
    {
        m_state = state;

        // Any state other than 1 shows m_texture2.
        if (m_state == 1)
        {
            gameObject.renderer.material.mainTexture = m_texture1;
        }
        else
        {
            gameObject.renderer.material.mainTexture = m_texture2;
        }
    }
    
}

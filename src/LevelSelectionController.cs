using UnityEngine;
using System;

/// <summary>
/// Level selection screen: numbers its level buttons, stores the chosen level and loads the game.
/// </summary>
public class LevelSelectionController : MonoBehaviour
{
    public LevelButton[] m_levelButtons;

    // Use this for initialization
    void Start ()
    {
        for (int i = 0; i < m_levelButtons.Length; i++)
        {
            m_levelButtons[i].SetText("" + (i + 1));
        }
    }

    // Update is called once per frame
    void Update ()
    {
        HandleTouchActions();
    }

    void HandleTouchActions()
    {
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
        Ray ray = Camera.main.ScreenPointToRay(position);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.transform.tag == "Button")
            {
                hit.transform.GetComponent<ButtonState>().TouchDown();
            }
        }
    }

    // Touch up
    void TouchUpAt(Vector3 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.transform.tag == "Button")
            {
                ButtonState objState = hit.transform.GetComponent<ButtonState>();
                LevelButton levelButton = hit.transform.GetComponent<LevelButton>();

                // Only a release on the button that saw the touch down chooses its level.
                if (objState.m_bPressed && levelButton != null)
                {
                    PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", Convert.ToInt32(levelButton.GetText()));
                    PreviewLabs.PlayerPrefs.Flush();
                    Application.LoadLevel("GamePlay");
                }
            }
        }

        TouchCanceled(position);
    }

    // Touch canceled: no button stays down.
    void TouchCanceled(Vector3 position)
    {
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
}

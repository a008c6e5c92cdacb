// Stand-in for the Unity engine's input and application types (Input, Touch, KeyCode,
// TouchScreenKeyboard, Application): the members that the scripts read, plus setters, marked as the
// host's, through which the Player and the tests give the pointer, keys, touches and platform.
// Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape,
		Menu
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer,
		WP8Player
	}

	public static class Input
	{
		static bool s_button;
		static bool s_buttonDown;
		static bool s_buttonUp;
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition;

		public static int touchCount { get { return s_touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_buttonDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_buttonUp;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		// Host: mouse button 0 goes down or up; the change is seen in the next frame only.
		public static void SetMouseButton(bool down)
		{
			if (down != s_button)
			{
				s_button = down;
				s_buttonDown |= down;
				s_buttonUp |= !down;
			}
		}

		// Host: the key is down in the next frame only.
		public static void PressKey(KeyCode key)
		{
			s_keys.Add(key);
		}

		// Host: the touches that the next frames see.
		public static void SetTouches(params Touch[] touches)
		{
			s_touches = touches;
		}

		internal static void EndFrame()
		{
			s_buttonDown = false;
			s_buttonUp = false;
			s_keys.Clear();
		}
	}

	public class TouchScreenKeyboard
	{
		public string text;
		public bool done;

		// Host: the keyboard that was opened last, for the host to type into.
		public static TouchScreenKeyboard lastOpened;

		public static TouchScreenKeyboard Open(string text)
		{
			Debug.Log("Keyboard opened: " + text);
			lastOpened = new TouchScreenKeyboard { text = text };
			return lastOpened;
		}
	}

	public static class Application
	{
		// Host-settable: a desktop platform by default, so the scripts read the mouse.
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		// Host-settable: where saved data is kept between runs.
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SlingGame");

		public static string loadedLevelName { get; internal set; }

		// The scene is replaced at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name);
		}
	}
}

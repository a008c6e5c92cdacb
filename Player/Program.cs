// The start: the host program that plays Unity's part for the game's scripts. It builds the scenes
// (Scenes.cs), runs frames of 0.02 s and turns typed commands, one a line, into pointer, key, touch
// and keyboard input. It prints what the game logs and each scene it loads.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static bool s_loaded;

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "Menu");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Run(line))
			{
				return;
			}
		}
		Run("quit");
	}

	public static void Start(string scene)
	{
		Scenes.Register();
		Engine.OnSceneLoaded = name =>
		{
			Console.WriteLine("scene " + name);
			s_loaded = true;
		};
		Engine.Load(scene);
		Frame();
	}

	// Carries out one command; false after quit.
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			switch (words[0])
			{
				case "tap":
					Tap(rest);
					break;
				case "drag":
					Drag(words[1], Number(words[2]), Number(words[3]));
					break;
				case "swipe":
					Swipe(Number(words[1]));
					break;
				case "pinch":
					Pinch(Number(words[1]));
					break;
				case "key":
					Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
					Frame();
					break;
				case "type":
					Type(rest);
					break;
				case "wait":
					for (int i = (int)Math.Round(Number(words[1]) / Engine.c_frameTime); i > 0; i--)
					{
						Frame();
					}
					break;
				case "show":
					Show();
					break;
				case "export":
					GameObject controller = GameObject.FindGameObjectWithTag("GameController");
					LevelInfo level = controller ? controller.GetComponent<GameController>() : null;
					Console.WriteLine(level != null ? level.GetAsString() : "no level here to export");
					break;
				case "quit":
					Engine.Quit();
					return false;
				default:
					Console.WriteLine("unknown command; the commands: tap NAME, drag NAME X Y, swipe DX, pinch D, key NAME, type TEXT, wait SECONDS, show, export, quit");
					break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Console.WriteLine("cannot read '" + line.Trim() + "': " + e.Message);
		}
		return true;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// One frame; a scene loaded at its end gets its first frame too.
	static void Frame()
	{
		s_loaded = false;
		Engine.Step();
		if (s_loaded)
		{
			Frame();
		}
	}

	// The newest active object of that name, where the camera sees it, or null.
	static GameObject Find(string name, out Vector3 screenPoint)
	{
		screenPoint = Vector3.zero;
		System.Collections.Generic.List<GameObject> live = Engine.Live();
		GameObject found = live.FindLast(g => g.name == name);
		if (found == null || Camera.main == null)
		{
			Console.WriteLine("no active object named '" + name + "'");
			return null;
		}
		screenPoint = Camera.main.WorldToScreenPoint(found.transform.position);
		return found;
	}

	static void Pointer(Vector3 screenPoint, bool down)
	{
		Input.mousePosition = screenPoint;
		Input.SetMouseButton(down);
		Frame();
	}

	static void Tap(string name)
	{
		Vector3 point;
		if (Find(name, out point) != null)
		{
			Pointer(point, true);
			Pointer(point, false);
		}
	}

	// Presses on the object, moves the pointer in steps to the world point x, y on its plane, releases.
	static void Drag(string name, float x, float y)
	{
		Vector3 from;
		GameObject g = Find(name, out from);
		if (g == null)
		{
			return;
		}
		Pointer(from, true);
		Vector3 to = Camera.main.WorldToScreenPoint(new Vector3(x, y, g.transform.position.z));
		for (int i = 1; i <= 10; i++)
		{
			Pointer(from + (to - from) * (i / 10.0f), true);
		}
		Pointer(to, false);
	}

	// Presses at the screen centre, moves dx pixels sideways in steps of at most 10, releases.
	static void Swipe(float dx)
	{
		Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0.0f);
		Pointer(centre, true);
		int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(dx) / 10.0f));
		for (int i = 1; i <= steps; i++)
		{
			Pointer(centre + new Vector3(dx * i / steps, 0.0f, 0.0f), true);
		}
		Pointer(centre + new Vector3(dx, 0.0f, 0.0f), false);
	}

	// Two touches about the screen centre move d pixels apart, or together when d is negative.
	static void Pinch(float d)
	{
		int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(d) / 10.0f));
		float start = 50.0f + Math.Max(0.0f, -d / 2.0f);
		for (int i = 0; i <= steps + 1; i++)
		{
			float half = start + d / 2.0f * Math.Min(i, steps) / steps;
			TouchPhase phase = i == 0 ? TouchPhase.Began : (i > steps ? TouchPhase.Ended : TouchPhase.Moved);
			Input.SetTouches(Finger(-half, phase), Finger(half, phase));
			Frame();
		}
		Input.SetTouches();
	}

	static Touch Finger(float dx, TouchPhase phase)
	{
		return new Touch { phase = phase, position = new Vector2(Screen.width / 2 + dx, Screen.height / 2) };
	}

	static void Type(string text)
	{
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.lastOpened;
		if (keyboard == null || keyboard.done)
		{
			Console.WriteLine("no on-screen keyboard is open");
			return;
		}
		keyboard.text = text;
		keyboard.done = true;
		Frame();
	}

	static void Show()
	{
		Camera camera = Camera.main;
		Console.WriteLine("scene " + Application.loadedLevelName + ", camera at " + (camera ? camera.transform.position.ToString() : "none"));
		foreach (GameObject g in Engine.Live())
		{
			string line = "  " + g.name + " [" + g.tag + "] " + g.transform.position;
			TextMesh text = g.GetComponent<TextMesh>();
			Renderer renderer = g.renderer;
			AudioSource audio = g.audio;
			if (text != null)
			{
				line += " \"" + text.text + "\"";
			}
			if (renderer != null && renderer.sharedMaterial.mainTexture != null)
			{
				line += " texture " + renderer.sharedMaterial.mainTexture.name;
			}
			if (renderer != null && !renderer.enabled)
			{
				line += " hidden";
			}
			if (audio != null)
			{
				line += " audio " + (audio.clip != null ? audio.clip.name : "none") + (audio.isPlaying ? " playing" : " stopped");
			}
			Console.WriteLine(line);
		}
	}
}

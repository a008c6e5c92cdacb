// Stand-in for the Unity engine's camera, rendering, sound, text and resource types (Camera, Screen,
// Renderer, Material, Texture2D, TextMesh, AudioClip, AudioSource, TextAsset, Resources, Debug, Time,
// WaitForSeconds). Nothing is drawn or heard: textures and clips are named blanks, and the state that
// the scripts set is kept so the host can show it. Not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	// A perspective camera looking along +z from its position.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60.0f;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.Live())
				{
					Camera camera = g.GetComponent<Camera>();
					if (g.tag == "MainCamera" && camera != null && camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		float TanHalf { get { return MathF.Tan(fieldOfView * MathF.PI / 360.0f); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// The direction through a screen point, scaled to 1 along the view.
		Vector3 Through(Vector3 p)
		{
			return new Vector3((p.x / Screen.width * 2.0f - 1.0f) * TanHalf * Aspect, (p.y / Screen.height * 2.0f - 1.0f) * TanHalf, 1.0f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position, Through(position));
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + Through(position) * position.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3((d.x / d.z / (TanHalf * Aspect) + 1.0f) * 0.5f * Screen.width, (d.y / d.z / TanHalf + 1.0f) * 0.5f * Screen.height, d.z);
		}
	}

	public class Texture2D : Object
	{
	}

	public class Material : Object
	{
		public Texture2D mainTexture;
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		bool m_ownMaterial;

		// The renderer's own copy of its material, made on first use, as in Unity.
		public Material material
		{
			get
			{
				if (!m_ownMaterial)
				{
					sharedMaterial = new Material(sharedMaterial);
					m_ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		public float length = 1.0f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool m_playing;

		public bool isPlaying { get { return m_playing; } }

		public void Play()
		{
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}

		// As in Unity: a "One shot audio" object plays the clip and goes when the clip ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject g = new GameObject("One shot audio");
			g.transform.position = position;
			AudioSource source = g.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(g, clip != null ? clip.length : 0.0f);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// Reads Resources/<path>.txt or .json beside the program; null when neither is there.
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string extension in new string[] { ".txt", ".json" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (File.Exists(file))
				{
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
				}
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.c_frameTime; } }
	}

	public class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}
}

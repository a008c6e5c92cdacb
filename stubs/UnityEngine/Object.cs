// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members that the game's scripts call, doing what Unity does
// with them. Not Unity's code; Engine.cs holds the host side that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		// As in Unity, a destroyed object counts as null.
		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
			{
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Compares references only, so a destroyed object never equals null through Equals here,
		/// while Unity's Equals follows the same null rules as the == operator.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// A Component passed as original fails this cast here, while Unity's Instantiate also
			// accepts a component and copies its GameObject.
			return Engine.Copy((GameObject)original, position, rotation);
		}

		public static void Destroy(Object obj, float t = 0.0f)
		{
			// A Component passed here reaches Engine.Destroy as null rather than being destroyed,
			// while Unity destroys just that component and leaves its GameObject.
			Engine.Destroy(obj as GameObject, t);
		}

		public static void DestroyObject(Object obj, float t = 0.0f)
		{
			Engine.Destroy(obj as GameObject, t);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public AudioSource audio { get { return m_gameObject.audio; } }

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		internal virtual Component Copy(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.m_gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so changing it sends no OnEnable or OnDisable, unlike Unity,
		/// where setting enabled does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal class Routine
		{
			public IEnumerator m_steps;
			public long m_frame;
			public double m_resumeAt;
		}

		internal class Invocation
		{
			public string m_methodName;
			public double m_time;
		}

		internal bool m_awoken;
		internal bool m_started;
		internal List<Invocation> m_invokes = new List<Invocation>();
		internal List<Routine> m_routines = new List<Routine>();

		public void Invoke(string methodName, float time)
		{
			m_invokes.Add(new Invocation { m_methodName = methodName, m_time = Engine.s_time + time });
		}

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Engine.FindMessage(GetType(), methodName).Invoke(this, null));
		}

		// As in Unity, the routine runs at once up to its first yield.
		public void StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { m_steps = routine };
			if (Advance(r))
			{
				m_routines.Add(r);
			}
		}

		internal bool Advance(Routine r)
		{
			try
			{
				if (!r.m_steps.MoveNext())
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Engine.Report(e, GetType().Name);
				return false;
			}
			WaitForSeconds wait = r.m_steps.Current as WaitForSeconds;
			r.m_frame = Engine.s_frame;
			r.m_resumeAt = Engine.s_time + (wait != null ? wait.m_seconds : 0.0f);
			return true;
		}

		// Calls the message (Awake, Update, OnCollisionEnter ...) if the script has it, private or not.
		internal void Send(string message, object argument = null)
		{
			MethodInfo method = Engine.FindMessage(GetType(), message);
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Engine.Report(e.InnerException, GetType().Name + "." + message);
			}
		}

		internal void Wake()
		{
			if (!m_awoken)
			{
				m_awoken = true;
				Send("Awake");
			}
			if (enabled && !m_destroyed)
			{
				Send("OnEnable");
			}
		}

		internal bool Runs()
		{
			return !m_destroyed && m_awoken && enabled && m_gameObject.activeInHierarchy;
		}

		internal override Component Copy(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
			copy.m_awoken = false;
			copy.m_started = false;
			copy.m_invokes = new List<Invocation>();
			copy.m_routines = new List<Routine>();
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_prefab;
		Transform m_transform;

		/// <summary>
		/// Any string is accepted here, unlike Unity, where setting a tag that is not defined
		/// throws.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}

		// Scripts that come into the active hierarchy wake (Awake once, OnEnable); those that leave it
		// get OnDisable.
		public void SetActive(bool value)
		{
			MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>(true);
			bool[] wasActive = Array.ConvertAll(behaviours, b => b.gameObject.activeInHierarchy);
			m_active = value;
			for (int i = 0; i < behaviours.Length && !m_prefab && !Engine.s_building; i++)
			{
				bool active = behaviours[i].gameObject.activeInHierarchy;
				if (active && !wasActive[i])
				{
					behaviours[i].Wake();
				}
				else if (!active && wasActive[i] && behaviours[i].m_awoken && behaviours[i].enabled)
				{
					behaviours[i].Send("OnDisable");
				}
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.m_gameObject = this;
			m_components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !m_prefab)
			{
				Engine.s_behaviours.Add(behaviour);
				if (!Engine.s_building && activeInHierarchy)
				{
					behaviour.Wake();
				}
			}
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in m_components)
			{
				T found = component as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !g.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in g.m_components)
			{
				if (component is T)
				{
					found.Add((T)component);
				}
			}
			foreach (Transform child in g.m_transform.m_children)
			{
				Collect(child.m_gameObject, found, includeInactive);
			}
		}

		public static GameObject Find(string name)
		{
			// The whole string is compared with each name, so a name containing '/' is not read as
			// a path through the hierarchy as Unity reads it.
			return Engine.Live().Find(g => g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing in this stub, unlike Unity, which
			// throws.
			return Engine.Live().Find(g => g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Live().FindAll(g => g.tag == tag).ToArray();
		}
	}

	public class Transform : Component
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * m_localPosition; }
			set { m_localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		// Keeps the world position and rotation, as Unity does.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (m_parent != null)
				{
					m_parent.m_children.Remove(this);
				}
				m_parent = value;
				if (value != null)
				{
					value.m_children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public void Translate(float x, float y, float z)
		{
			position = position + rotation * new Vector3(x, y, z);
		}

		public Transform FindChild(string name)
		{
			return m_children.Find(child => child.name == name);
		}
	}
}

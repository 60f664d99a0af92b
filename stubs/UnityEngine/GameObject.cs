// Stand-in for Unity's GameObject, Component, Behaviour, MonoBehaviour and coroutine yield types (plain engine stand-in, not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Game objects register in the host's scene or asset list, get a transform when built and keep
	/// their components in a list. Component lookups walk that list and the transform tree,
	/// skipping objects not active in the hierarchy unless told otherwise. Changes to activity or
	/// enabled state are passed to the host to sync.
	/// </summary>
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true, m_Asset, m_Keep, m_Dying;
		string m_Tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, typeof(Transform), true) { }
		internal GameObject(string name, Type transformType, bool _)
		{
			m_Name = name;
			m_Asset = EngineHost.assetMode > 0;
			(m_Asset ? EngineHost.assets : EngineHost.objects).Add(this);
			EngineHost.Attach(this, (Component)Activator.CreateInstance(transformType, true));
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GO.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (!componentType.IsInstanceOfType(m_Transform)) EngineHost.ReplaceTransform(this, componentType);
				return m_Transform;
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			EngineHost.Attach(this, c);
			EngineHost.Sync(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in comps) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { List<T> l = new List<T>(); Collect(this, includeInactive, l); return l.ToArray(); }
		static void Collect<T>(GameObject g, bool inactive, List<T> l)
		{
			if (inactive || g.activeInHierarchy) foreach (Component c in g.comps) if (c is T t) l.Add(t);
			foreach (Transform ch in g.m_Transform.m_Children) Collect(ch.m_GO, inactive, l);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (t.m_GO.activeInHierarchy) { T c = t.m_GO.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public static GameObject Find(string name)
		{
			// Compares the whole name only, unlike Unity, which also reads a slash-separated path
			// through the hierarchy.
			foreach (GameObject g in EngineHost.objects) if (g.m_Name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag gives null here, unlike Unity, which throws.
			foreach (GameObject g in EngineHost.objects) if (g.m_Tag == tag && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GO;
		internal bool m_Awoken, m_Live, m_Started;
		internal int m_WokeFrame;

		public GameObject gameObject { get { return m_GO; } }
		public Transform transform { get { return m_GO.m_Transform; } }
		public string tag { get { return m_GO.tag; } set { m_GO.tag = value; } }
		public T GetComponent<T>() { return m_GO.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GO.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GO.GetComponentInParent<T>(); }

		internal virtual bool IsEnabled { get { return true; } }
		internal virtual void OnLive() { }   // the component became active and enabled
		internal virtual void Tick() { }     // per-frame work of built-in components
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; EngineHost.Sync(this); }
		}
		public bool isActiveAndEnabled { get { return m_Live; } }
		internal override bool IsEnabled { get { return m_Enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCo(this, routine); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, due = EngineHost.now + time, repeat = repeatRate });
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }

	// Resumes the coroutine once keepWaiting is false (checked each frame).
	public abstract class CustomYieldInstruction
	{
		/// <summary>
		/// This class does not implement IEnumerator, unlike Unity's CustomYieldInstruction, which
		/// does.
		/// </summary>
		public abstract bool keepWaiting { get; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, eof, nested;
		internal int waitFrame;
		internal double waitUntil;
		internal CustomYieldInstruction custom;
		internal Coroutine child, waiter;
	}
}

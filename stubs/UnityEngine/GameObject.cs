// Stand-in for Unity's GameObject, Component, Behaviour, MonoBehaviour and coroutine yield types (plain engine stand-in, not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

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

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform), true) { }
		public GameObject(string name, params Type[] components)
			: this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), true)
		{
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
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
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GO.activeInHierarchy); }
		}
		public bool GetActive() { return activeInHierarchy; }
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

		// Calls the method on every MonoBehaviour of this (active) object.
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			if (!EngineHost.Send(this, methodName, value == null ? null : new object[] { value }) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in EngineHost.objects) if (g.m_Name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in EngineHost.objects) if (g.m_Tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.objects.FindAll(g => g.m_Tag == tag && g.activeInHierarchy).ToArray();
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
		public bool CompareTag(string tag) { return m_GO.CompareTag(tag); }
		public T GetComponent<T>() { return m_GO.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GO.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GO.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GO.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { m_GO.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GO.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GO.SendMessage(methodName, value, options); }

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
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCo(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
			IEnumerator e = m == null ? null : m.Invoke(this, null) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineHost.StartCo(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCo(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.Stop(routine); }
		public void StopCoroutine(string methodName) { EngineHost.StopCo(this, c => c.method == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCo(this, null); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, due = EngineHost.now + time, repeat = repeatRate });
		}
		public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
		public bool IsInvoking() { return EngineHost.invokes.Exists(i => i.owner == this); }
		public bool IsInvoking(string methodName) { return EngineHost.invokes.Exists(i => i.owner == this && i.name == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	// Resumes the coroutine once keepWaiting is false (checked each frame).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done, eof, nested;
		internal int waitFrame;
		internal double waitUntil;
		internal CustomYieldInstruction custom;
		internal Coroutine child, waiter;
	}
}

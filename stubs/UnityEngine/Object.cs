// Stand-in for Unity's Object (destroyed reads as null, Instantiate, Destroy, Find) and its field attributes (plain engine stand-in, not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroyed objects compare equal to null, and Destroy queues the object with a due time on
	/// the host. Instantiate clones a game object tree: it builds fresh objects and components and
	/// maps each source to its clone. It then copies serialised fields so that references inside
	/// the tree point at the clone, and finally places the root and hands the tree to the host.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	// AddComponent adds the required components first.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		static int lastId;
		internal int m_Id = ++lastId;
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null ? (c.m_GO != null ? c.m_GO.m_Name : "") : m_Name; }
			set { Component c = this as Component; if (c != null) c.m_GO.m_Name = value; else m_Name = value; }
		}

		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : (object)x == (object)y;
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		// Destroyed at the end of the frame, or after t seconds.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || IsAsset(obj)) return;
			EngineHost.destroys.Add(new KeyValuePair<Object, double>(obj, EngineHost.now + t));
		}
		static bool IsAsset(Object o)
		{
			GameObject g = o is Component ? ((Component)o).m_GO : o as GameObject;
			return g != null && g.m_Asset;
		}

		// Marks the object's root to survive Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target is Component ? ((Component)target).m_GO : target as GameObject;
			if (!IsNull(g)) g.m_Transform.root.m_GO.m_Keep = true;
		}

		// Active objects only; disabled components count. The array's element type is the asked type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				foreach (GameObject g in EngineHost.objects) if (g.activeInHierarchy) found.Add(g);
			}
			else if (typeof(Object).IsAssignableFrom(type))
			{
				foreach (Component c in EngineHost.comps)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed && c.m_GO.activeInHierarchy) found.Add(c);
			}
			else return new Object[0];
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		// Cloning: new instances (field initialisers run), then a copy of the serialised fields with
		// references into the source tree re-pointed at the clone; then Awake/OnEnable.
		internal static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot, Action<GameObject> beforeAwake)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).m_GO : original as GameObject;
			if (src == null)
			{
				// A plain Object is copied shallowly, so reference fields such as lists are shared
				// with the original, unlike Unity, which gives the copy its own serialised data.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_Id = ++lastId;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			EngineHost.hold++;
			try
			{
				root = CloneTree(src, map);
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component) CopyFields(kv.Key, kv.Value, kv.Key.GetType(), map);
				root.m_Name = src.m_Name + "(Clone)";
				Transform rt = root.m_Transform, st = src.m_Transform;
				if (place)
				{
					rt.position = pos;
					rt.rotation = rot;
				}
				else
				{
					rt.localPosition = st.position;
					rt.localRotation = st.rotation;
				}
				if (beforeAwake != null) beforeAwake(root);
			}
			finally { EngineHost.hold--; }
			EngineHost.SyncTree(root);
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.m_Name, src.m_Transform.GetType(), true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			foreach (Component c in src.comps)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				EngineHost.Attach(go, n);
				map[c] = n;
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				Transform ct = CloneTree(child.m_GO, map).m_Transform;
				ct.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(ct);
			}
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		// Serialised fields: public or [SerializeField], not static/readonly/[NonSerialized], of a serialisable type.
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialisable(f.FieldType))
						list.Add(f);
			fieldCache[type] = list;
			return list;
		}

		static bool Serialisable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Nested arrays and lists count as serialisable here, unlike Unity, which does not
			// serialise them.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(type)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
		}

		static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
		{
			// Null arrays, lists and [Serializable] class values stay null in the copy, unlike
			// Unity, which fills such fields with empty or new values.
			if (v == null || v is string || t.IsValueType) return v;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map), i);
				return n;
			}
			if (v is IList)
			{
				IList n = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in (IList)v) n.Add(CopyValue(e, et, map));
				return n;
			}
			object copy = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, v.GetType(), map);
			return copy;
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reuses objects made from a prefab instead of making and destroying them. Unity does not run
/// Start again on a reused object, so a reused object gets back the state its scripts had when it
/// was new (just after Awake) and its Start runs again: it behaves as a new instance would.
/// </summary>
public static class ObjectPoolManager
{
	private class Pooled
	{
		public GameObject prefab;
		public GameObject go;
		public bool free;
		public int uses;
		private MonoBehaviour[] scripts;
		private FieldInfo[][] fields;
		private object[][] fresh;

		public Pooled(GameObject prefab, GameObject go)
		{
			this.prefab = prefab;
			this.go = go;
			scripts = go.GetComponentsInChildren<MonoBehaviour>();
			fields = new FieldInfo[scripts.Length][];
			fresh = new object[scripts.Length][];
			for(int i = 0; i < scripts.Length; i++)
			{
				fields[i] = GameFields(scripts[i].GetType());
				fresh[i] = new object[fields[i].Length];
				for(int j = 0; j < fields[i].Length; j++)
					fresh[i][j] = Copy(fields[i][j].GetValue(scripts[i]));
			}
		}

		public void Renew()
		{
			for(int i = 0; i < scripts.Length; i++)
				for(int j = 0; j < fields[i].Length; j++)
					fields[i][j].SetValue(scripts[i], Copy(fresh[i][j]));
		}

		public void RunStart()
		{
			foreach(MonoBehaviour script in scripts)
			{
				if(script == null || !script.enabled)
					continue;
				for(System.Type t = script.GetType(); t != null && t.Assembly == gameAssembly; t = t.BaseType)
				{
					MethodInfo start = t.GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
					if(start != null)
					{
						start.Invoke(script, null);
						break;
					}
				}
			}
		}
	}

	private static readonly Assembly gameAssembly = typeof(ObjectPoolManager).Assembly;
	private static readonly Dictionary<GameObject, Pooled> pooled = new Dictionary<GameObject, Pooled>();
	private static readonly Dictionary<GameObject, List<Pooled>> freeLists = new Dictionary<GameObject, List<Pooled>>();

	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if(prefab == null)
			return null;

		List<Pooled> list;
		if(!freeLists.TryGetValue(prefab, out list))
			freeLists[prefab] = list = new List<Pooled>();

		while(list.Count > 0)
		{
			Pooled p = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			if(p.go == null)
			{
				// Destroyed meanwhile, e.g. by a scene load
				pooled.Remove(p.go);
				continue;
			}
			p.free = false;
			p.uses++;
			p.go.transform.position = position;
			p.go.transform.rotation = rotation;
			p.Renew();
			p.go.SetActive(true);
			p.RunStart();
			return p.go;
		}

		GameObject go = Object.Instantiate(prefab, position, rotation) as GameObject;
		pooled[go] = new Pooled(prefab, go);
		return go;
	}

	/// <summary>
	/// Deactivates the object and keeps it for reuse, now or after delay seconds. An object the
	/// pool did not make is destroyed.
	/// </summary>
	public static void DestroyPooled(GameObject go, float delay = 0f)
	{
		if(go == null)
			return;

		Pooled p;
		if(!pooled.TryGetValue(go, out p))
		{
			Object.Destroy(go, delay);
			return;
		}
		if(delay > 0f)
		{
			new Job(ReturnLater(p, p.uses, delay));
			return;
		}
		if(p.free)
			return;

		go.SetActive(false);
		p.free = true;
		freeLists[p.prefab].Add(p);
	}

	private static IEnumerator ReturnLater(Pooled p, int use, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Skipped if the object came back and was handed out again meanwhile
		if(p.uses == use)
			DestroyPooled(p.go);
	}

	// The instance fields the game's own scripts declare (not the engine's)
	private static FieldInfo[] GameFields(System.Type type)
	{
		List<FieldInfo> list = new List<FieldInfo>();
		for(System.Type t = type; t != null && t.Assembly == gameAssembly; t = t.BaseType)
			list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
		return list.ToArray();
	}

	private static object Copy(object value)
	{
		System.Array array = value as System.Array;
		return array != null ? array.Clone() : value;
	}
}

// Stand-in for the Unity player: the one global world, its frame loop and messages, scenes, assets and the host's text commands (plain engine stand-in, not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		public static TextWriter Out = Console.Out;
		public static event Action OnReset;
		public static event Action OnFrame;

		internal sealed class Invocation { public MonoBehaviour owner; public string name; public double due; public float repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>>();
		static readonly List<Component> pendingWake = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static int frame, hold, assetMode;
		internal static double now;
		internal static bool loading, quit;
		internal static string pendingLoad, loadedLevel = "";

		// ---- host API ----

		// A fresh world: every object gone without messages, time 0, input, scenes and resources cleared.
		public static void Reset(string playerPrefsPath)
		{
			foreach (GameObject g in objects) Kill(g);
			foreach (GameObject g in assets) Kill(g);
			objects.Clear(); assets.Clear(); comps.Clear(); pendingWake.Clear(); coroutines.Clear();
			invokes.Clear(); destroys.Clear(); scenes.Clear(); resources.Clear();
			frame = hold = assetMode = 0;
			now = 0;
			loading = quit = false;
			pendingLoad = null;
			loadedLevel = "";
			Input.Clear();
			Physics.Clear();
			// Random is seeded with 0 on every reset, so runs repeat exactly, while Unity seeds it
			// with a different value at each start.
			Random.InitState(0);
			Application.targetFrameRate = -1;
			AudioListener.volume = 1f;
			RenderTexture.active = null;
			PlayerPrefs.Open(playerPrefsPath);
			if (OnReset != null) OnReset();
		}
		static void Kill(GameObject g) { g.m_Destroyed = true; foreach (Component c in g.comps) c.m_Destroyed = true; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Builds an asset: objects made inside are never in the world and get no messages.
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			assetMode++;
			try
			{
				GameObject root = new GameObject(name);
				try { build(root); } catch (Exception e) { Report(e); }
				return root;
			}
			finally { assetMode--; }
		}

		public static void RegisterResource(string path, Object asset)
		{
			resources.RemoveAll(kv => kv.Key == path);
			resources.Add(new KeyValuePair<string, Object>(path, asset));
		}

		// Destroys the roots not kept by DontDestroyOnLoad, builds the scene with messages held, then
		// runs Awake/OnEnable in creation order.
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Out.WriteLine("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
			foreach (GameObject g in objects.ToArray()) if (g.m_Transform.m_Parent == null && !g.m_Keep) DestroyNow(g);
			loadedLevel = name;
			loading = true;
			pendingWake.Clear();
			try { build(); } catch (Exception e) { Report(e); }
			finally { loading = false; }
			foreach (Component c in pendingWake.ToArray()) Sync(c);
			pendingWake.Clear();
			foreach (GameObject g in objects.ToArray()) if (g.m_Transform.m_Parent == null) SyncTree(g);
		}

		public static GameObject Instantiate(Object original, Vector3 pos, Quaternion rot, Action<GameObject> beforeAwake)
		{
			Object o = Object.Clone(original, true, pos, rot, beforeAwake);
			return o is Component ? ((Component)o).m_GO : (GameObject)o;
		}

		// One frame: OnFrame, Start, Update, built-in components, coroutines and Invokes, LateUpdate,
		// contacts, end-of-frame coroutines, Destroys, LoadLevel; then time moves on 1/60 s.
		public static void Frame()
		{
			frame++;
			try { if (OnFrame != null) OnFrame(); } catch (Exception e) { Report(e); }
			foreach (Component c in comps.ToArray())
				if (c.m_Live && !c.m_Started && c.m_WokeFrame < frame && c is MonoBehaviour) { c.m_Started = true; Call(c, "Start", null); }
			foreach (Component c in comps.ToArray()) if (c.m_Live && c.m_Started) Call(c, "Update", null);
			foreach (Component c in comps.ToArray())
				if (c.m_Live && !(c is MonoBehaviour)) { try { c.Tick(); } catch (Exception e) { Report(e); } }
			foreach (Coroutine co in coroutines.ToArray()) if (Ready(co)) Step(co);
			coroutines.RemoveAll(co => co.done);
			RunInvokes();
			foreach (Component c in comps.ToArray()) if (c.m_Live && c.m_Started) Call(c, "LateUpdate", null);
			// Contact messages are sent here, after LateUpdate, while Unity sends collision and
			// trigger messages from its physics step, before Update.
			try { Physics.StepContacts(); } catch (Exception e) { Report(e); }
			foreach (Coroutine co in coroutines.ToArray()) if (!co.done && co.eof) { co.eof = false; Step(co); }
			List<KeyValuePair<Object, double>> due = destroys.FindAll(d => d.Value <= now + 1e-6);
			destroys.RemoveAll(d => d.Value <= now + 1e-6);
			foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
			if (pendingLoad != null) { string s = pendingLoad; pendingLoad = null; LoadScene(s); }
			// Time is frame / 60 s, a fixed 1/60 s step however long the frame really took, while
			// Unity's time follows the real clock.
			now = frame / 60.0;
			Input.EndFrame();
		}

		public static void Wait(float seconds)
		{
			int n = (int)Math.Round(seconds * 60.0);
			if (n == 0 && seconds > 0f) n = 1;
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Run(TextReader input)
		{
			string line;
			while (!quit && (line = input.ReadLine()) != null) Command(line);
		}

		// wait SECONDS | click OBJECT METHOD [ARG] | key/hold/release NAME | axis NAME VALUE | screen | where NAME | quit
		public static void Command(string line)
		{
			string rest = (line ?? "").Trim();
			if (rest.Length == 0 || rest[0] == '#') return;
			string cmd = Next(ref rest).ToLowerInvariant();
			try
			{
				switch (cmd)
				{
					case "wait":
						float s;
						if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) Wait(s);
						else Out.WriteLine("wait: '" + rest + "' is not a number of seconds");
						break;
					case "click": Click(rest); break;
					case "key":
					case "hold":
					case "release":
						KeyCode k;
						if (!Enum.TryParse(rest, true, out k) || !Enum.IsDefined(typeof(KeyCode), k)) Out.WriteLine(cmd + ": unknown key '" + rest + "'");
						else if (cmd == "release") Input.Release(k);
						else Input.Press(k, cmd == "key");
						break;
					case "axis":
						string axis = Next(ref rest);
						float v;
						if (axis.Length > 0 && float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) Input.SetAxis(axis, v);
						else Out.WriteLine("axis: expected NAME VALUE, got '" + axis + " " + rest + "'");
						break;
					case "screen":
						Out.WriteLine("--- screen ---");
						foreach (Component c in comps)
						{
							UI.Text t = c as UI.Text;
							if (t != null && t.enabled && t.m_GO.activeInHierarchy)
								Out.WriteLine(t.name + ": " + t.text.Replace("\r", "").Replace("\n", " | ").Replace('\t', ' '));
						}
						Out.WriteLine("---");
						break;
					case "where":
						string name = Next(ref rest);
						bool seen = false;
						foreach (GameObject g in objects)
							if (g.m_Name == name && g.activeInHierarchy) { Out.WriteLine(name + ": " + g.transform.position); seen = true; }
						if (!seen) Out.WriteLine("where: no active object named '" + name + "'");
						break;
					case "quit": quit = true; break;
					default: Out.WriteLine("Unknown command '" + cmd + "'"); break;
				}
			}
			catch (Exception e) { Report(e); }
		}

		// A token, or a "quoted name" with spaces; rest keeps what follows.
		static string Next(ref string rest)
		{
			string tok;
			int end;
			if (rest.StartsWith("\"") && (end = rest.IndexOf('"', 1)) > 0) { tok = rest.Substring(1, end - 1); rest = rest.Substring(end + 1); }
			else { end = rest.IndexOfAny(new[] { ' ', '\t' }); tok = end < 0 ? rest : rest.Substring(0, end); rest = end < 0 ? "" : rest.Substring(end); }
			rest = rest.Trim();
			return tok;
		}

		static GameObject FindActive(string name)
		{
			foreach (GameObject g in objects) if (g.m_Name == name && g.activeInHierarchy) return g;
			return null;
		}

		// A public method of the object itself or of its first component that has it.
		static void Click(string rest)
		{
			string objName = Next(ref rest), method = Next(ref rest), arg = rest.Length > 0 ? rest : null;
			GameObject go = FindActive(objName);
			if (go == null) { Out.WriteLine("click: no active object named '" + objName + "'"); return; }
			List<object> targets = new List<object> { go };
			targets.AddRange(go.comps.ToArray());
			bool named = false;
			foreach (object target in targets)
			{
				MethodInfo best = null;
				object[] bestArgs = null;
				int bestScore = int.MaxValue;
				foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
				{
					if (m.Name != method || m.IsGenericMethodDefinition) continue;
					named = true;
					ParameterInfo[] ps = m.GetParameters();
					if (arg != null && ps.Length == 0) continue;
					object[] a = new object[ps.Length];
					int score = ps.Length;
					bool ok = true;
					for (int i = 0; i < ps.Length && ok; i++)
					{
						if (i == 0 && arg != null) ok = Convert(arg, ps[0].ParameterType, out a[0]);
						else if (ps[i].HasDefaultValue) a[i] = DefaultOf(ps[i]);
						else
						{
							// An input field with nothing typed sends the empty string.
							Type pt = ps[i].ParameterType;
							a[i] = pt == typeof(string) ? "" : pt.IsValueType ? Activator.CreateInstance(pt) : null;
							score += 10;
						}
					}
					if (ok && score < bestScore) { best = m; bestArgs = a; bestScore = score; }
				}
				if (best == null) continue;
				try { best.Invoke(target, bestArgs); }
				catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
				return;
			}
			Out.WriteLine("click: '" + objName + "' has no public method '" + method + "'" + (named && arg != null ? " taking '" + arg + "'" : ""));
		}

		static object DefaultOf(ParameterInfo p)
		{
			Type t = p.ParameterType;
			object d = p.DefaultValue;
			if (d == null || d is DBNull) return t.IsValueType ? Activator.CreateInstance(t) : null;
			return t.IsEnum ? Enum.ToObject(t, d) : d;
		}

		static bool Convert(string s, Type t, out object v)
		{
			v = null;
			CultureInfo inv = CultureInfo.InvariantCulture;
			try
			{
				if (t == typeof(string)) v = s;
				else if (t == typeof(int)) v = int.Parse(s, inv);
				else if (t == typeof(long)) v = long.Parse(s, inv);
				else if (t == typeof(float)) v = float.Parse(s, inv);
				else if (t == typeof(double)) v = double.Parse(s, inv);
				else if (t == typeof(bool)) v = s == "1" ? true : s == "0" ? false : bool.Parse(s);
				else if (t.IsEnum) v = Enum.Parse(t, s, true);
				else if (t == typeof(Vector2) || t == typeof(Vector3))
				{
					string[] p = s.Split(',');
					Vector3 x = new Vector3(float.Parse(p[0], inv), float.Parse(p[1], inv), p.Length > 2 ? float.Parse(p[2], inv) : 0f);
					v = t == typeof(Vector2) ? (object)(Vector2)x : x;
				}
				else if (t == typeof(GameObject)) v = FindActive(s);
				else if (typeof(Component).IsAssignableFrom(t)) { GameObject g = FindActive(s); v = g == null ? null : g.GetComponent(t); }
				return v != null;
			}
			catch (Exception) { return false; }
		}

		// ---- world internals ----

		// Prints an exception from game code as one line: type, message and the first stack line.
		internal static void Report(Exception e)
		{
			// Unity's console shows the whole stack trace, but here only its first line is kept.
			string st = e.StackTrace ?? "";
			int nl = st.IndexOf('\n');
			Out.WriteLine(e.GetType().Name + ": " + e.Message + (st.Length > 0 ? " " + (nl < 0 ? st : st.Substring(0, nl)).Trim() : ""));
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GO = go;
			go.comps.Add(c);
			if (c is Transform) go.m_Transform = (Transform)c;
			if (go.m_Asset) return;
			comps.Add(c);
			if (loading) pendingWake.Add(c);
		}

		// Swaps a plain Transform for a RectTransform, keeping its place and values.
		internal static void ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.m_Transform, nt = (Transform)Activator.CreateInstance(type, true);
			nt.localPosition = old.localPosition;
			nt.localRotation = old.localRotation;
			nt.localScale = old.localScale;
			nt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.FindIndex(t => (object)t == old)] = nt;
			nt.m_Children = old.m_Children;
			foreach (Transform ch in nt.m_Children) ch.m_Parent = nt;
			nt.m_GO = go;
			go.comps[go.comps.FindIndex(c => (object)c == old)] = nt;
			go.m_Transform = nt;
			int i = comps.FindIndex(c => (object)c == old);
			if (i >= 0) comps[i] = nt;
			nt.m_Awoken = old.m_Awoken;
			nt.m_Live = old.m_Live;
			old.m_Destroyed = true;
		}

		// Brings a component's messages in line with its state: Awake once when first active,
		// OnEnable/OnDisable as it becomes active and enabled or not; deactivation stops its coroutines.
		internal static void Sync(Component c)
		{
			GameObject go = c.m_GO;
			if (c.m_Destroyed || go == null) return;
			bool act = go.activeInHierarchy && !go.m_Dying;
			MonoBehaviour mb = c as MonoBehaviour;
			if (!act && mb != null) StopCo(mb);
			if (go.m_Asset || loading || hold > 0) return;
			if (act && !c.m_Awoken)
			{
				c.m_Awoken = true;
				c.m_WokeFrame = frame;
				Call(c, "Awake", null);
				act = go.activeInHierarchy && !go.m_Dying && !c.m_Destroyed;
			}
			bool want = act && c.IsEnabled;
			if (want && !c.m_Live)
			{
				c.m_Live = true;
				try { c.OnLive(); } catch (Exception e) { Report(e); }
				Call(c, "OnEnable", null);
			}
			else if (!want && c.m_Live)
			{
				c.m_Live = false;
				Call(c, "OnDisable", null);
			}
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (Component c in go.comps.ToArray()) Sync(c);
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) SyncTree(t.m_GO);
		}

		// Destroys now: OnDisable, then OnDestroy (for those that woke), for the object and its children.
		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go == null && comp == null) { o.m_Destroyed = true; return; }
			if (comp is Transform) { DestroyNow(comp.m_GO); return; }
			if (go != null && go.m_Dying) return;
			List<GameObject> tree = new List<GameObject>();
			if (go != null) Gather(go, tree);
			List<Component> list = new List<Component>();
			if (go != null) foreach (GameObject g in tree) { g.m_Dying = true; list.AddRange(g.comps); }
			else list.Add(comp);
			foreach (Component c in list) if (c.m_Live) { c.m_Live = false; Call(c, "OnDisable", null); }
			foreach (Component c in list) if (c.m_Awoken) Call(c, "OnDestroy", null);
			foreach (Component c in list)
			{
				c.m_Destroyed = true;
				Drop(comps, c);
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) { StopCo(mb); invokes.RemoveAll(i => i.owner == mb); }
			}
			if ((object)comp != null) { Drop(comp.m_GO.comps, comp); return; }
			if ((object)go.m_Transform.m_Parent != null) Drop(go.m_Transform.m_Parent.m_Children, go.m_Transform);
			foreach (GameObject g in tree) { g.m_Destroyed = true; Drop(objects, g); }
		}
		// Removes by reference (Equals treats every destroyed object as null).
		internal static void Drop<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(e => (object)e == item);
			if (i >= 0) list.RemoveAt(i);
		}
		static void Gather(GameObject g, List<GameObject> tree)
		{
			tree.Add(g);
			foreach (Transform t in g.m_Transform.m_Children) Gather(t.m_GO, tree);
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		// The method of that name declared nearest to the runtime type (any visibility), taking argc
		// arguments (with one argument, a method taking none also answers).
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			(Type, string, int) key = (type, name, argc);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					else if (n == 1 && one == null) one = m;
				}
				found = argc == 1 ? one ?? none : none;
			}
			methodCache[key] = found;
			return found;
		}

		internal static bool Call(Component c, string name, object[] args)
		{
			MethodInfo m = c is MonoBehaviour ? FindMethod(c.GetType(), name, args == null ? 0 : 1) : null;
			if (m != null) Call(c, m, args);
			return m != null;
		}

		// Runs one message, printing any exception; an IEnumerator result runs as a coroutine.
		internal static void Call(Component c, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator e = m.Invoke(c, m.GetParameters().Length == 0 ? null : args) as IEnumerator;
				if (e != null) StartCo((MonoBehaviour)c, e);
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (Exception e) { Report(e); }
		}

		// A message to every MonoBehaviour of the object, enabled or not.
		internal static bool Send(GameObject go, string name, object[] args)
		{
			bool found = false;
			foreach (Component c in go.comps.ToArray()) if (!c.m_Destroyed) found |= Call(c, name, args);
			return found;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (mb.m_Destroyed || mb.m_GO.m_Asset || !mb.m_GO.activeInHierarchy)
			{
				Out.WriteLine("Coroutine couldn't be started: the game object '" + mb.name + "' is inactive.");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (co.done) return;
			if (!more)
			{
				// A coroutine waiting for this one goes on at once.
				co.done = true;
				if (co.waiter != null && co.waiter.child == co && Ready(co.waiter)) Step(co.waiter);
				return;
			}
			object y = co.routine.Current;
			co.waitFrame = frame + 1;
			co.waitUntil = 0;
			co.custom = null;
			co.child = null;
			if (y is WaitForSeconds) co.waitUntil = now + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) co.eof = true;
			else if (y is CustomYieldInstruction) co.custom = (CustomYieldInstruction)y;
			else if (y is Coroutine) co.child = (Coroutine)y;
			else if (y is IEnumerator)
			{
				co.child = StartCo(co.owner, (IEnumerator)y);
				if (co.child != null) co.child.nested = true;
			}
			if (co.child != null) co.child.waiter = co;
		}

		static bool Ready(Coroutine co)
		{
			if (co.done || co.eof || frame < co.waitFrame || now < co.waitUntil - 1e-6 || (co.child != null && !co.child.done)) return false;
			try { return co.custom == null || !co.custom.keepWaiting; }
			catch (Exception e) { Report(e); co.done = true; return false; }
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			if (co.child != null && co.child.nested) Stop(co.child);
		}

		internal static void StopCo(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)mb && !co.done) Stop(co);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > now + 1e-6 || !invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
				MethodInfo m = FindMethod(i.owner.GetType(), i.name, 0);
				if (m != null) Call(i.owner, m, null);
				else Out.WriteLine("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}
	}
}

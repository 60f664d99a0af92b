// Stand-in for Unity's legacy Animation (clips with a length and events that call methods at their time) and for audio, which is plain state (plain engine stand-in, not the real engine).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		// Settable here: with no curves, a clip's length is given directly.
		public float length { get; set; }
		/// <summary>
		/// Unity's AnimationClip.events can also be assigned, but here it is read-only. Events come
		/// only through AddEvent, which keeps them sorted by time, with equal times in the order
		/// they were added.
		/// </summary>
		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
		}
		public void AddEvent(AnimationEvent evt)
		{
			int i = 0;
			while (i < m_Events.Count && m_Events[i].time <= evt.time) i++;
			m_Events.Insert(i, evt);
		}
	}

	public sealed class AnimationState
	{
		internal bool playing, fresh;
		internal int run;
		public AnimationClip clip { get; internal set; }
		public float speed = 1f;
		public float time;
		public float length { get { return clip.length; } }
	}

	// A playing clip advances deltaTime * speed a frame, fires the events it passes, stops at its end.
	public class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Clip = null;
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		[SerializeField] bool m_PlayAutomatically = true;
		Dictionary<string, AnimationState> states;

		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null && !m_Clips.Contains(value)) AddClip(value, value.name); }
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			int i = m_Names.IndexOf(newName);
			if (i >= 0) m_Clips[i] = clip; else { m_Names.Add(newName); m_Clips.Add(clip); }
			if (states != null) states[newName] = new AnimationState { clip = clip };
		}
		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					for (int i = 0; i < m_Names.Count; i++) states[m_Names[i]] = new AnimationState { clip = m_Clips[i] };
				}
				return states;
			}
		}
		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name ?? "", out s) ? s : null; } }

		public bool Play()
		{
			int i = m_Clips.IndexOf(m_Clip);
			return i >= 0 && Play(m_Names[i]);
		}
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null || s.clip == null) return false;
			foreach (AnimationState o in States.Values) o.playing = false;
			s.time = 0f;
			s.playing = s.fresh = true;
			s.run++;
			return true;
		}

		internal override void OnLive() { if (m_PlayAutomatically && m_Clip != null) Play(); }
		// The first frame after Play fires the events at time 0; later frames those in (from, to].
		internal override void Tick()
		{
			foreach (AnimationState s in new List<AnimationState>(States.Values))
			{
				if (!s.playing) continue;
				float from = s.time, len = s.clip.length, to = s.fresh ? 0f : from + Time.deltaTime * s.speed;
				bool first = s.fresh, end = to >= len - 1e-5f;
				s.fresh = false;
				s.time = end ? len : to;
				int run = s.run;
				foreach (AnimationEvent e in s.clip.events)
				{
					if (first ? e.time > 0f : (e.time <= from || e.time > (end ? len : to) + 1e-5f)) continue;
					Fire(e);
					if (s.run != run || !s.playing || !m_Live) return;
				}
				// There is no wrapMode here, so every clip stops at its end, where Unity's
				// Animation can loop or ping-pong a clip by its wrap mode.
				if (end) s.playing = false;
			}
		}

		// Calls the event's method on every MonoBehaviour of this object, with the parameter it takes.
		void Fire(AnimationEvent e)
		{
			bool found = false;
			foreach (Component c in m_GO.comps.ToArray())
			{
				MethodInfo m = c is MonoBehaviour ? EngineHost.FindMethod(c.GetType(), e.functionName, 1) : null;
				if (m == null) continue;
				found = true;
				ParameterInfo[] ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					System.Type t = ps[0].ParameterType;
					arg = t == typeof(string) ? e.stringParameter : t == typeof(float) ? e.floatParameter : t == typeof(int) ? (object)e.intParameter
						: t == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
				}
				EngineHost.Call(c, m, ps.Length == 1 ? new[] { arg } : null);
			}
			if (!found) Debug.LogError("AnimationEvent '" + e.functionName + "' on '" + name + "' has no receiver!");
		}
	}

	public sealed class AudioClip : Object
	{
		int m_Samples, m_Frequency;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// channels and stream are dropped, keeping only the name, sample count and frequency,
			// so length is samples / frequency: for example, 44100 samples at 22050 Hz give 2 s.
			return new AudioClip { m_Name = name, m_Samples = lengthSamples, m_Frequency = frequency };
		}
		public float length { get { return m_Frequency > 0 ? m_Samples / (float)m_Frequency : 0f; } }
	}

	// Sound is plain state: a clip plays for its length (or until Stop when looping).
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip = null;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop = false, m_PlayOnAwake = true;
		bool playing;
		double end, oneShotEnd;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying
		{
			get { return m_Live && ((playing && m_Clip != null && (m_Loop || EngineHost.now < end)) || EngineHost.now < oneShotEnd); }
		}
		public void Play()
		{
			playing = true;
			end = EngineHost.now + (m_Clip == null ? 0f : m_Clip.length / Mathf.Max(Mathf.Abs(m_Pitch), 0.01f));
		}
		public void Stop() { playing = false; oneShotEnd = 0; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null) oneShotEnd = System.Math.Max(oneShotEnd, EngineHost.now + clip.length);
		}
		internal override void OnLive() { playing = false; oneShotEnd = 0; if (m_PlayOnAwake && m_Clip != null) Play(); }
	}

	public class AudioListener : Behaviour
	{
		static float m_Volume = 1f;
		public static float volume { get { return m_Volume; } set { m_Volume = value; } }
	}
}

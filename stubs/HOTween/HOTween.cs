// A small working replacement for the HOTween tween library (Holoville.HOTween), written from
// the calls the game makes: tweens of float, Vector3 and Quaternion fields and properties along
// the named eases, loops, sequences and their callbacks, advanced once a frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent data);
	}

	// The hidden object that advances every tween once a frame.
	internal class TweenRunner : MonoBehaviour
	{
		void Update() { HOTween.Update(Time.deltaTime); }
	}
}

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutQuart, EaseOutQuint, EaseInCirc, EaseOutCirc,
		EaseInExpo, EaseOutExpo, EaseInOutBack, EaseOutElastic, EaseInOutElastic, EaseInBounce, EaseOutBounce
	}

	public enum LoopType { Restart, Yoyo, YoyoInverse }

	/// <summary>
	/// The event here carries only parms, while HOTween's TweenEvent also gives the tween that
	/// fired it and the kind of event.
	/// </summary>
	public class TweenEvent
	{
		public object[] parms;
	}

	public class SequenceParms { }

	public class TweenParms
	{
		internal readonly List<(string name, object end, bool relative)> props = new List<(string, object, bool)>();
		/// <summary>
		/// With no Ease call, a tween here is linear, since Linear is the enum's first value;
		/// HOTween's default ease is EaseOutQuad.
		/// </summary>
		internal EaseType ease;
		internal int loops = 1;
		internal LoopType loopType;
		internal Action onStepComplete, onComplete;

		public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }
		public TweenParms Prop(string propName, object endValue, bool isRelative) { props.Add((propName, endValue, isRelative)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }
		public TweenParms OnStepComplete(TweenDelegate.TweenCallback callback) { onStepComplete = () => callback(); return this; }

		public TweenParms OnStepComplete(TweenDelegate.TweenCallbackWParms callback, params object[] parms)
		{
			onStepComplete = () => callback(new TweenEvent { parms = parms });
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = () => callback(); return this; }
	}

	/// <summary>
	/// What tweens and sequences share: a duration played forwards, or backwards on the yoyo loops,
	/// a number of loops (-1 forever), and the callbacks at the end of each loop and of all.
	/// </summary>
	public abstract class ABSTweenComponent
	{
		public int loops = 1;
		public LoopType loopType;
		internal Action onStepComplete, onComplete;
		internal bool paused, killed;
		float elapsed;
		int loop;

		public bool isComplete { get; private set; }
		internal abstract float duration { get; }
		internal abstract bool alive { get; }

		// Puts the values at the given time; inverse plays the ease mirrored (YoyoInverse going back).
		internal abstract void Seek(float time, bool inverse);

		public void Kill()
		{
			killed = true;
			HOTween.running.Remove(this);
		}

		// Returns false once complete or killed.
		internal bool Advance(float deltaTime)
		{
			if (killed || isComplete) return false;
			elapsed += deltaTime;
			while (true)
			{
				bool back = loopType != LoopType.Restart && loop % 2 == 1;
				float t = Math.Min(elapsed, duration);
				Seek(back ? duration - t : t, back && loopType == LoopType.YoyoInverse);
				if (killed || elapsed < duration) return !killed;
				elapsed -= duration;
				loop++;
				onStepComplete?.Invoke();
				if (killed) return false;
				if (loops >= 0 && loop >= loops)
				{
					isComplete = true;
					onComplete?.Invoke();
					return false;
				}
				if (duration <= 0) return true;
			}
		}
	}

	public class Tweener : ABSTweenComponent
	{
		readonly object target;
		readonly float length;
		readonly TweenParms parms;
		List<(MemberInfo member, object from, object to)> values;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			length = duration;
			this.parms = parms;
			loops = parms.loops;
			loopType = parms.loopType;
			onStepComplete = parms.onStepComplete;
			onComplete = parms.onComplete;
		}

		internal override float duration { get { return length; } }
		internal override bool alive { get { return !(target is UnityEngine.Object o) || o != null; } }

		static MemberInfo Member(Type type, string name)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (; type != null; type = type.BaseType)
			{
				MemberInfo m = (MemberInfo)type.GetField(name, any) ?? type.GetProperty(name, any);
				if (m != null) return m;
			}
			throw new ArgumentException("No field or property '" + name + "' to tween");
		}

		object Get(MemberInfo m) { return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target); }

		void Set(MemberInfo m, object value)
		{
			if (m is FieldInfo f) f.SetValue(target, value);
			else ((PropertyInfo)m).SetValue(target, value);
		}

		// Start values are read when the tween first runs; a relative end adds to them. Rotations
		// are tweened through their Euler angles, to an absolute end the shorter way round each.
		void Begin()
		{
			values = new List<(MemberInfo, object, object)>();
			foreach ((string name, object end, bool relative) in parms.props)
			{
				MemberInfo m = Member(target.GetType(), name);
				object from = Get(m), to = end;
				if (from is float f) to = (relative ? f : 0) + Convert.ToSingle(end);
				else if (from is Vector3 v) to = (relative ? v : Vector3.zero) + (Vector3)end;
				else if (from is Quaternion q)
				{
					from = q.eulerAngles;
					to = end is Quaternion e ? e.eulerAngles : (relative ? (Vector3)from : Vector3.zero) + (Vector3)end;
					Vector3 d = (Vector3)to - (Vector3)from;
					if (!relative) to = (Vector3)from + new Vector3(Shorter(d.x), Shorter(d.y), Shorter(d.z));
				}
				values.Add((m, from, to));
			}
		}

		static float Shorter(float degrees) { return degrees - 360 * (float)Math.Round(degrees / 360); }

		internal override void Seek(float time, bool inverse)
		{
			if (values == null) Begin();
			float p = length <= 0 ? 1 : time / length;
			float k = inverse ? 1 - Eases.Apply(parms.ease, 1 - p) : Eases.Apply(parms.ease, p);
			foreach ((MemberInfo m, object from, object to) in values)
			{
				if (from is float a) Set(m, a + ((float)to - a) * k);
				else
				{
					Vector3 v = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, k);
					Set(m, (m is PropertyInfo pi ? pi.PropertyType : ((FieldInfo)m).FieldType) == typeof(Quaternion) ? Quaternion.Euler(v) : (object)v);
				}
			}
		}
	}

	/// <summary>Plays its tweens one after another, each from where the one before left off.</summary>
	public class Sequence : ABSTweenComponent
	{
		readonly List<Tweener> items = new List<Tweener>();
		int current;
		float at = -1;

		public Sequence() { }
		/// <summary>
		/// The parms are ignored here, so the sequence keeps one loop and no callbacks of its own;
		/// in HOTween a SequenceParms can set a sequence's loops and callbacks.
		/// </summary>
		public Sequence(SequenceParms parms) { }

		internal override float duration
		{
			get
			{
				float d = 0;
				foreach (Tweener t in items) d += t.duration;
				return d;
			}
		}

		internal override bool alive { get { return true; } }

		public void Append(Tweener tween)
		{
			HOTween.running.Remove(tween);
			items.Add(tween);
		}

		public void Play()
		{
			if (!HOTween.running.Contains(this)) HOTween.Add(this);
			paused = false;
		}

		internal override void Seek(float time, bool inverse)
		{
			if (items.Count == 0) return;
			int target = 0;
			float start = 0;
			for (; target < items.Count - 1 && time >= start + items[target].duration; target++) start += items[target].duration;
			// Forwards, each tween passed is finished and its callbacks fire; backwards, each is
			// rewound to its start.
			for (; current < target; current++)
			{
				Tweener t = items[current];
				if (!t.alive) continue;
				t.Seek(t.duration, inverse);
				t.onStepComplete?.Invoke();
				t.onComplete?.Invoke();
				if (killed) return;
			}
			for (; current > target; current--) if (items[current].alive) items[current].Seek(0, inverse);
			Tweener now = items[current];
			if (now.alive) now.Seek(time - start, inverse);
			bool ended = at < duration && time >= duration;
			at = time;
			if (ended && now.alive)
			{
				// The last tween ends with the loop: its callbacks fire once, then the sequence's.
				now.onStepComplete?.Invoke();
				now.onComplete?.Invoke();
			}
		}
	}

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		static GameObject runner;

		internal static void Add(ABSTweenComponent tween)
		{
			if (runner == null)
			{
				running.Clear();
				runner = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(runner);
				runner.AddComponent<TweenRunner>();
			}
			running.Add(tween);
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener(target, duration, parms);
			Add(t);
			return t;
		}

		public static void Kill()
		{
			foreach (ABSTweenComponent t in running) t.killed = true;
			running.Clear();
		}

		public static void Pause() { foreach (ABSTweenComponent t in running) t.paused = true; }
		public static void Play() { foreach (ABSTweenComponent t in running) t.paused = false; }

		// A tween whose target was destroyed is dropped.
		internal static void Update(float deltaTime)
		{
			foreach (ABSTweenComponent t in running.ToArray())
			{
				if (t.killed || t.paused) continue;
				if (!t.alive || !t.Advance(deltaTime)) running.Remove(t);
			}
		}
	}

	internal static class Eases
	{
		// The standard curves, from 0 at p = 0 to 1 at p = 1.
		internal static float Apply(EaseType ease, float p)
		{
			const double back = 1.70158 * 1.525;
			double t = p;
			switch (ease)
			{
				case EaseType.EaseOutQuad: return (float)(1 - (1 - t) * (1 - t));
				case EaseType.EaseInOutQuad: return (float)(t < 0.5 ? 2 * t * t : 1 - Math.Pow(2 - 2 * t, 2) / 2);
				case EaseType.EaseInCubic: return (float)(t * t * t);
				case EaseType.EaseOutCubic: return (float)(1 - Math.Pow(1 - t, 3));
				case EaseType.EaseInOutQuart: return (float)(t < 0.5 ? 8 * Math.Pow(t, 4) : 1 - Math.Pow(2 - 2 * t, 4) / 2);
				case EaseType.EaseOutQuint: return (float)(1 - Math.Pow(1 - t, 5));
				case EaseType.EaseInCirc: return (float)(1 - Math.Sqrt(1 - t * t));
				case EaseType.EaseOutCirc: return (float)Math.Sqrt(1 - (1 - t) * (1 - t));
				case EaseType.EaseInExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
				case EaseType.EaseOutExpo: return t >= 1 ? 1 : (float)(1 - Math.Pow(2, -10 * t));
				case EaseType.EaseInOutBack:
					return (float)(t < 0.5
						? Math.Pow(2 * t, 2) * ((back + 1) * 2 * t - back) / 2
						: (Math.Pow(2 * t - 2, 2) * ((back + 1) * (2 * t - 2) + back) + 2) / 2);
				case EaseType.EaseOutElastic:
					return t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3) + 1);
				case EaseType.EaseInOutElastic:
					if (t <= 0 || t >= 1) return (float)t;
					double s = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
					return (float)(t < 0.5 ? -Math.Pow(2, 20 * t - 10) * s / 2 : Math.Pow(2, -20 * t + 10) * s / 2 + 1);
				case EaseType.EaseInBounce: return 1 - Bounce(1 - t);
				case EaseType.EaseOutBounce: return Bounce(t);
				default: return p;
			}
		}

		static float Bounce(double t)
		{
			const double n = 7.5625, d = 2.75;
			if (t < 1 / d) return (float)(n * t * t);
			if (t < 2 / d) return (float)(n * (t -= 1.5 / d) * t + 0.75);
			if (t < 2.5 / d) return (float)(n * (t -= 2.25 / d) * t + 0.9375);
			return (float)(n * (t -= 2.625 / d) * t + 0.984375);
		}
	}
}

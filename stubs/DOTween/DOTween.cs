// Stand-in for DOTween (DG.Tweening): tweens of a transform's position and rotation and sequences
// of tweens, intervals and callbacks, driven each frame on scaled time by a hidden updater object
// that is kept across scenes. Every ease runs linear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset,
		Linear,
		InOutElastic
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360,
		WorldAxisAdd
	}

	public enum LogBehaviour
	{
		Default,
		Verbose,
		ErrorsOnly
	}

	public abstract class Tween
	{
		internal object id;
		internal object target;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenCallback onComplete;
		internal float elapsed;
		internal bool killed;
		internal bool paused;
		internal bool nested;

		internal abstract float Duration { get; }

		/// <summary>Brings the tween to the given time of its loops, from the time it had.</summary>
		internal abstract void Goto(float time, float before);

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : Duration * loops; } }

		internal void Advance(float dt)
		{
			float before = elapsed;
			elapsed = Math.Min(elapsed + dt, FullDuration);
			Goto(elapsed, before);
			if (!killed && elapsed >= FullDuration)
			{
				killed = true;
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}
	}

	public sealed class Tweener : Tween
	{
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		readonly Func<Vector3, Vector3> end;
		readonly float duration;
		bool started;
		Vector3 from;
		Vector3 to;

		internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> end, float duration)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.end = end;
			this.duration = duration;
		}

		internal override float Duration { get { return duration; } }

		internal override void Goto(float time, float before)
		{
			if (!started)
			{
				started = true;
				from = getter();
				to = end(from);
			}
			int loop = duration > 0f ? (int)Math.Min(Math.Floor(time / duration), loops < 0 ? int.MaxValue : loops - 1) : 0;
			float t = duration > 0f ? Mathf.Clamp01((time - loop * duration) / duration) : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				t = 1f - t;
			}
			setter(from + (to - from) * t);
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, object>> items = new List<KeyValuePair<float, object>>();
		float length;
		bool begun;

		internal override float Duration { get { return length; } }

		public Sequence Append(Tween tween)
		{
			tween.nested = true;
			DOTween.tweens.Remove(tween);
			items.Add(new KeyValuePair<float, object>(length, tween));
			length += tween.FullDuration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			length += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			items.Add(new KeyValuePair<float, object>(length, callback));
			return this;
		}

		internal override void Goto(float time, float before)
		{
			if (!begun)
			{
				// Callbacks at the very start fire on the first step too.
				begun = true;
				before = -1f;
			}
			int first = length > 0f ? (int)Math.Floor(Math.Max(before, 0f) / length) : 0;
			int last = length > 0f ? (int)Math.Floor(time / length) : 0;
			if (loops >= 0)
			{
				last = Math.Min(last, loops - 1);
			}
			for (int loop = first; loop <= last && !killed; loop++)
			{
				float from = before - loop * length;
				float to = Math.Min(time - loop * length, length);
				foreach (KeyValuePair<float, object> item in items)
				{
					if (killed)
					{
						return;
					}
					TweenCallback callback = item.Value as TweenCallback;
					if (callback != null)
					{
						if (item.Key > from && item.Key <= to)
						{
							callback();
						}
					}
					else if (to >= item.Key)
					{
						Tween tween = (Tween)item.Value;
						tween.Goto(Math.Min(to - item.Key, tween.FullDuration), Math.Max(from - item.Key, 0f));
					}
				}
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static GameObject updater;

		static DOTween()
		{
			Host.Resetting += () => tweens.Clear();
		}

		/// <summary>
		/// All three arguments are ignored in this stub, and Init only creates the updater object,
		/// whereas DOTween's Init applies the recycling, safe-mode and log settings it is given.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			Start<Tween>(null);
		}

		internal static T Start<T>(T tween) where T : Tween
		{
			if (updater == null)
			{
				updater = new GameObject("[DOTween]");
				updater.AddComponent<DOTweenComponent>();
				UnityEngine.Object.DontDestroyOnLoad(updater);
			}
			if (tween != null)
			{
				tweens.Add(tween);
			}
			return tween;
		}

		public static Sequence Sequence()
		{
			return Start(new Sequence());
		}

		static List<Tween> Matching(object targetOrId)
		{
			return tweens.Where(t => !t.killed && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))).ToList();
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			List<Tween> found = Matching(targetOrId);
			found.ForEach(t => t.Kill(complete));
			return found.Count;
		}

		public static int Pause(object targetOrId)
		{
			List<Tween> found = Matching(targetOrId);
			found.ForEach(t => t.paused = true);
			return found.Count;
		}

		/// <summary>Advances every playing tween; one whose target was destroyed is killed.</summary>
		internal static void Update(float dt)
		{
			foreach (Tween t in tweens.ToList())
			{
				UnityEngine.Object target = t.target as UnityEngine.Object;
				if (!ReferenceEquals(target, null) && target == null)
				{
					t.killed = true;
				}
				if (!t.killed && !t.paused)
				{
					t.Advance(dt);
				}
			}
			tweens.RemoveAll(t => t.killed);
		}
	}

	internal sealed class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		/// <summary>
		/// The ease is dropped, so every tween in this stub moves at a constant rate, unlike
		/// DOTween, which shapes a tween's progress by its ease.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>With complete, the tween jumps to its end and calls its OnComplete first. A null tween is ignored.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed)
			{
				return;
			}
			if (complete && !float.IsInfinity(t.FullDuration))
			{
				t.Advance(t.FullDuration - t.elapsed);
			}
			t.killed = true;
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Position(Transform target, float duration, Func<Vector3, Vector3> end)
		{
			return DOTween.Start(new Tweener(target, () => target.position, v => target.position = v, end, duration));
		}

		/// <summary>
		/// snapping is ignored in this stub, so values are never rounded to whole numbers as
		/// DOTween rounds them when snapping is true.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Position(target, duration, from => endValue);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Position(target, duration, from => new Vector3(endValue, from.y, from.z));
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Position(target, duration, from => new Vector3(from.x, endValue, from.z));
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Start(new Tweener(target, () => target.localPosition, v => target.localPosition = v,
				from => new Vector3(from.x, endValue, from.z), duration));
		}

		/// <summary>Turns through the Euler angles; the Add modes turn by endValue from where the rotation is.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			// With Fast, this stub interpolates each Euler angle on its own, so a turn from 350 to
			// 10 degrees sweeps 340 degrees the long way round, rather than the 20 degrees DOTween
			// takes; WorldAxisAdd adds Euler angles instead of rotating about the world axes.
			bool add = mode == RotateMode.WorldAxisAdd;
			return DOTween.Start(new Tweener(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
				from => add ? from + endValue : endValue, duration));
		}
	}
}

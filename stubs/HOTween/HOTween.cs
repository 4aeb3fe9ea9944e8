// Stand-in for HOTween (Holoville.HOTween): a transform moved along the points of an HOPath over
// a duration, once or back and forth until paused or killed, driven each frame on scaled time by
// a hidden updater object that is kept across scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Path;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public sealed class PlugVector3Path
	{
		internal readonly Vector3[] points;

		internal PlugVector3Path(Vector3[] points)
		{
			this.points = points;
		}

		public PlugVector3Path Is2D(bool is2D)
		{
			return this;
		}
	}

	public sealed class TweenParms
	{
		internal PlugVector3Path path;
		internal int loops = 1;
		internal LoopType loopType;

		/// <summary>Only the "position" property along a path is tweened here.</summary>
		public TweenParms Prop(string propertyName, PlugVector3Path plugin)
		{
			path = plugin;
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			return this;
		}

		public TweenParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}
	}

	public sealed class Tweener
	{
		internal Transform target;
		internal TweenParms parms;
		internal float duration;
		internal float elapsed;
		internal bool paused;
		internal bool killed;
		internal Vector3 offset;

		public float timeScale = 1f;

		public void Pause()
		{
			paused = true;
		}

		public void Kill()
		{
			killed = true;
		}

		/// <summary>Starts again from the start, carried to where the target is now.</summary>
		public void RestartIncremental()
		{
			offset = target.position - parms.path.points[0];
			elapsed = 0f;
			paused = false;
		}

		internal bool Update(float dt)
		{
			if (target == null || killed)
			{
				return false;
			}
			if (paused)
			{
				return true;
			}
			elapsed += dt * timeScale;
			int loop = duration > 0f ? (int)(elapsed / duration) : 0;
			bool done = parms.loops >= 0 && loop >= parms.loops;
			float t = done ? 1f : duration > 0f ? (elapsed - loop * duration) / duration : 1f;
			if (!done && parms.loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				t = 1f - t;
			}
			target.position = offset + PointAt(parms.path.points, t);
			return !done;
		}

		/// <summary>
		/// Points are joined by straight segments that are traversed at constant speed by distance,
		/// whereas HOTween's path plugin by default follows a curve through them.
		/// </summary>
		static Vector3 PointAt(Vector3[] points, float t)
		{
			float total = 0f;
			for (int i = 0; i < points.Length - 1; i++)
			{
				total += Vector3.Distance(points[i], points[i + 1]);
			}
			float along = total * Mathf.Clamp01(t);
			for (int i = 0; i < points.Length - 1; i++)
			{
				float part = Vector3.Distance(points[i], points[i + 1]);
				if (along <= part && part > 0f)
				{
					return Vector3.Lerp(points[i], points[i + 1], along / part);
				}
				along -= part;
			}
			return points[points.Length - 1];
		}
	}

	public static class HOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		static GameObject updater;

		static HOTween()
		{
			Host.Resetting += () => tweens.Clear();
		}

		public static Tweener To(Transform target, float duration, TweenParms parms)
		{
			if (updater == null)
			{
				updater = new GameObject("[HOTween]");
				updater.AddComponent<HOTweenComponent>();
				Object.DontDestroyOnLoad(updater);
			}
			Tweener tweener = new Tweener { target = target, duration = duration, parms = parms };
			tweens.Add(tweener);
			return tweener;
		}

		internal static void Update(float dt)
		{
			foreach (Tweener t in tweens.ToList())
			{
				if (!t.Update(dt))
				{
					tweens.Remove(t);
				}
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	internal sealed class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}

namespace Holoville.HOTween.Path
{
	public class HOPath : MonoBehaviour
	{
		public Vector3[] Points = new Vector3[0];

		public PlugVector3Path MakePlugVector3Path()
		{
			return new PlugVector3Path(Points);
		}
	}
}

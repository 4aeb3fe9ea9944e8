// Stand-in for the Unity engine's player loop: the scene's objects, the messages it sends
// (found by name on the most derived class that declares them), Invoke, coroutines, Destroy,
// Instantiate and level loading. Host is the part that a host program drives; it is not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class InvokeEntry
	{
		internal MonoBehaviour owner;
		internal string method;
		internal float at;
		internal float rate;
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
		internal static string levelToLoad;
		internal static int levelIndexToLoad;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		static float fixedAccumulator;

		internal static MethodInfo FindMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
					if (found != null)
					{
						break;
					}
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls the message on the behaviour; an exception is logged and the caller goes on.</summary>
		internal static void Send(MonoBehaviour mb, string message, object argument = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null)
			{
				return;
			}
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { argument } : null);
				if (result is IEnumerator && mb.go.activeInHierarchy)
				{
					mb.StartCoroutine((IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static IEnumerable<Component> Live(Type type)
		{
			return objects.ToList().Where(o => !o.destroyed && o.activeInHierarchy)
				.SelectMany(o => o.Live()).Where(c => type.IsInstanceOfType(c));
		}

		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabledField && !mb.destroyed && mb.go.activeInHierarchy)
			{
				Send(mb, "OnEnable");
				if (!mb.started && !pendingStart.Contains(mb))
				{
					pendingStart.Add(mb);
				}
			}
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			foreach (Coroutine routine in coroutines.Where(r => r.owner == mb))
			{
				routine.done = true;
			}
			if (mb.enabledField && mb.awoken)
			{
				Send(mb, "OnDisable");
			}
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.activeField || go.destroyed)
			{
				return;
			}
			foreach (Component c in go.Live().ToList())
			{
				if (go.activeInHierarchy)
				{
					Activate(c);
				}
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				ActivateTree(child.gameObject);
			}
		}

		static void DeactivateTree(GameObject go, bool self)
		{
			if (!self && !go.activeField)
			{
				return;
			}
			foreach (Component c in go.Live().ToList())
			{
				Deactivate(c);
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				DeactivateTree(child.gameObject, false);
			}
		}

		internal static void ChangeActive(GameObject go, bool active)
		{
			if (active)
			{
				ActivateTree(go);
			}
			else
			{
				DeactivateTree(go, true);
			}
		}

		internal static void ChangeEnabled(Behaviour b, bool enabled)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			if (enabled)
			{
				Activate(mb);
			}
			else if (mb.awoken)
			{
				Send(mb, "OnDisable");
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, rate = rate });
		}

		/// <summary>
		/// Destroying sends no OnDestroy message in this stub; Unity sends OnDestroy to each
		/// behaviour that has woken before it goes.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					DeactivateTree(go, true);
				}
				DestroyTree(go);
				if (go.transform.parentField != null)
				{
					go.transform.parentField.children.Remove(go.transform);
				}
				return;
			}
			Component c = (Component)obj;
			if (c.go.activeInHierarchy)
			{
				Deactivate(c);
			}
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children.ToList())
			{
				DestroyTree(child.gameObject);
			}
		}

		/// <summary>Copies the tree of the original's GameObject: public and serialized fields, with references into the tree pointing at the copies.</summary>
		internal static Object Clone(Object original, Action<Transform> place = null)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyObjects(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component)
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			if (place != null)
			{
				place(copy.transform);
			}
			if (copy.activeInHierarchy)
			{
				ActivateTree(copy);
			}
			return map[original];
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeField = source.activeField;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			Transform t = copy.transform;
			t.localPositionField = source.transform.localPositionField;
			t.localRotationField = source.transform.localRotationField;
			t.localScaleField = source.transform.localScaleField;
			map[source.transform] = t;
			if (parent != null)
			{
				t.parentField = parent;
				parent.children.Add(t);
			}
			foreach (Component c in source.Live())
			{
				if (c is Transform)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				CopyObjects(child.gameObject, t, map);
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour)
			{
				((Behaviour)to).enabledField = ((Behaviour)from).enabledField;
			}
			Assembly engine = typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stand = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields marked NonSerialized are still copied here, whereas Unity
					// leaves them out when it instantiates.
					if (f.IsInitOnly || (!stand && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
					{
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// Other reference values, such as instances of plain serializable classes, are shared
			// by the original and the copy here, whereas Unity's serialization gives the copy its
			// own instance.
			return value;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.Live().OfType<MonoBehaviour>()).ToList();
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && mb.enabledField && !mb.destroyed && mb.go.activeInHierarchy)
				{
					Send(mb, message);
				}
			}
		}

		static void RunStarts()
		{
			for (int round = 0; round < 100 && pendingStart.Count > 0; round++)
			{
				List<MonoBehaviour> ready = pendingStart.Where(mb => mb.destroyed || (mb.enabledField && mb.go.activeInHierarchy)).ToList();
				if (ready.Count == 0)
				{
					return;
				}
				foreach (MonoBehaviour mb in ready)
				{
					pendingStart.Remove(mb);
					if (!mb.destroyed && !mb.started && mb.enabledField && mb.go.activeInHierarchy)
					{
						mb.started = true;
						Send(mb, "Start");
					}
				}
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.Where(i => i.at <= Time.time).ToList())
			{
				if (!invokes.Contains(entry))
				{
					continue;
				}
				if (entry.owner.destroyed)
				{
					invokes.Remove(entry);
					continue;
				}
				if (entry.rate < 0f)
				{
					invokes.Remove(entry);
				}
				else
				{
					entry.at = Time.time + entry.rate;
				}
				MethodInfo m = FindMethod(entry.owner.GetType(), entry.method);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.method + " couldn't be called.");
					continue;
				}
				try
				{
					m.Invoke(entry.owner, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.owner.destroyed)
				{
					c.done = true;
				}
				if (c.Ready(endOfFrame))
				{
					c.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				List<Object> batch = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
			}
		}

		static void LoadPendingLevel()
		{
			string level = levelToLoad;
			if (level == null)
			{
				return;
			}
			levelToLoad = null;
			foreach (GameObject go in objects.Where(o => o.transform.parentField == null && !o.keptOnLoad).ToList())
			{
				DestroyNow(go);
			}
			Application.loadedLevelName = level;
			Application.loadedLevel = levelIndexToLoad;
			Action build;
			if (scenes.TryGetValue(level, out build))
			{
				build();
			}
			else
			{
				Debug.Log("Level '" + level + "' (" + levelIndexToLoad + ") is loaded, and the host built nothing for it.");
			}
		}

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			// There is no cap on the step here, so a long frame runs every fixed step that fits,
			// whereas Unity limits how far one frame advances to Time.maximumDeltaTime.
			Time.time += Time.deltaTime;
			// This advances by the step given, not by the wall clock that Unity reads.
			Time.realtimeSinceStartup += dt;
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				// Time.time keeps the frame's value during these steps, whereas in Unity it
				// returns Time.fixedTime inside FixedUpdate.
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(false);
			Broadcast("LateUpdate");
			// OnGUI is sent once per frame here; Unity sends it at least twice a frame, once for
			// each GUI event such as layout and repaint.
			Broadcast("OnGUI");
			RunCoroutines(true);
			RunDestroys();
			Input.EndFrame();
			LoadPendingLevel();
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToList())
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			pendingDestroy.Clear();
			pendingStart.Clear();
			invokes.Clear();
			coroutines.Clear();
			scenes.Clear();
			sceneNames.Clear();
			levelToLoad = null;
			fixedAccumulator = 0f;
		}
	}

	/// <summary>
	/// Not Unity API: what the host (a test or the example) does in the engine's place. It steps
	/// frames, registers the scenes that Application.LoadLevel builds, presses keys, sets the
	/// network and the screen, and reads what the game asked of the device.
	/// </summary>
	public static class Host
	{
		/// <summary>Everything that Debug logged, in order.</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Every address that Application.OpenURL opened.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		/// <summary>How many times Application.Quit was called.</summary>
		public static int QuitRequests { get; internal set; }

		public static bool QuitRequested { get { return QuitRequests > 0; } }

		/// <summary>The scene's objects, inactive ones too.</summary>
		public static IEnumerable<GameObject> Objects { get { return Engine.objects.Where(o => !o.destroyed).ToList(); } }

		/// <summary>Runs when Reset clears the engine, so that each stand-in can clear its own state.</summary>
		public static event Action Resetting;

		public static void Step(float deltaTime = 0.02f)
		{
			Engine.Frame(deltaTime);
		}

		public static void Run(int frames, float deltaTime = 0.02f)
		{
			for (int i = 0; i < frames; i++)
			{
				Engine.Frame(deltaTime);
			}
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void RunSeconds(float seconds, float deltaTime = 0.02f)
		{
			Run((int)Math.Ceiling(seconds / deltaTime - 1e-3), deltaTime);
		}

		/// <summary>Runs frames until Application.Quit was requested or maxFrames ran; returns the frames run.</summary>
		public static int RunUntilQuit(int maxFrames, float deltaTime = 0.02f)
		{
			int frames = 0;
			while (!QuitRequested && frames < maxFrames)
			{
				Engine.Frame(deltaTime);
				frames++;
			}
			return frames;
		}

		/// <summary>Registers what a level holds: Application.LoadLevel(name or index) builds it.</summary>
		public static void RegisterScene(string name, int index, Action build)
		{
			Engine.scenes[name] = build;
			if (index >= 0)
			{
				Engine.sceneNames[index] = name;
			}
		}

		/// <summary>A tap on the object: NGUI's camera sends OnClick to its behaviours.</summary>
		public static void Click(GameObject target)
		{
			foreach (MonoBehaviour mb in target.Live().OfType<MonoBehaviour>().ToList())
			{
				Engine.Send(mb, "OnClick");
			}
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		public static void ReleaseKey(KeyCode key)
		{
			Input.Release(key);
		}

		public static bool NetworkReachable { get; set; } = true;

		/// <summary>Clears the scene, time, input, PlayerPrefs and every stand-in; loaded assets stay, as in one run of Unity.</summary>
		public static void Reset()
		{
			Engine.Clear();
			Log.Clear();
			OpenedUrls.Clear();
			QuitRequests = 0;
			NetworkReachable = true;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			AudioListener.pause = false;
			Application.loadedLevel = -1;
			Application.loadedLevelName = string.Empty;
			Random.generator = new System.Random(0);
			Screen.fullScreen = true;
			if (Resetting != null)
			{
				Resetting();
			}
		}
	}
}

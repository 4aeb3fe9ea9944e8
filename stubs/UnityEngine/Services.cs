// Stand-in for the Unity engine's services: Application, Time, Input, PlayerPrefs, Screen, GUI,
// Gizmos, Debug, LayerMask, rendering and audio components, and the attributes the game uses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		A = 97,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always Android, whatever system runs the stub, where Unity reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static NetworkReachability internetReachability
		{
			get { return Host.NetworkReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		/// <summary>Loads at the end of the frame: the scene's objects go, except those kept by DontDestroyOnLoad.</summary>
		public static void LoadLevel(string name)
		{
			Engine.levelToLoad = name;
			Engine.levelIndexToLoad = Engine.sceneNames.Where(p => p.Value == name).Select(p => p.Key).DefaultIfEmpty(-1).First();
		}

		public static void LoadLevel(int index)
		{
			string name;
			Engine.levelToLoad = Engine.sceneNames.TryGetValue(index, out name) ? name : string.Empty;
			Engine.levelIndexToLoad = index;
		}

		public static void OpenURL(string url)
		{
			// Nothing is opened. The address is only added to Host.OpenedUrls, unlike Unity, which
			// hands it to the system.
			Host.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			// The run goes on and the request is only counted, where Unity would close the player.
			Host.QuitRequests++;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void Press(KeyCode key)
		{
			if (held.Add(key))
			{
				down.Add(key);
			}
		}

		internal static void Release(KeyCode key)
		{
			held.Remove(key);
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
		}
	}

	/// <summary>In memory, for one run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720, whereas Unity reports the real window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool fullScreen { get; set; } = true;
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// Nothing is drawn, unlike Unity, and the position and texture are ignored.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	/// <summary>Writes to Host.Log.</summary>
	public static class Debug
	{
		public static void Log(object message) { Host.Log.Add(Convert.ToString(message)); }
		public static void LogError(object message) { Host.Log.Add("Error: " + message); }
		public static void LogException(Exception exception) { Host.Log.Add("Exception: " + exception); }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		/// <summary>Built-in layers keep Unity's numbers; each other name gets the next free user layer.</summary>
		public static int NameToLayer(string layerName)
		{
			// Unity returns -1 for a name that no layer has. Here such a name is added and gets a
			// new index.
			int index = names.IndexOf(layerName);
			if (index < 0)
			{
				names.Add(layerName);
				index = names.Count - 1;
			}
			return index;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public sealed class TextAsset : Object
	{
		public string text;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}
	}

	public sealed class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing;

		/// <summary>Not Unity API: the clips that PlayOneShot played, in order.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying { get { return playing && !AudioListener.pause; } }

		public void Play()
		{
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			oneShots.Add(clip);
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}

// Stand-in for the Unity engine's Resources, Texture2D and WWW. Resources.Load reads the game's
// assets from Resources/ beside the game's assembly: NAME.json is a prefab, NAME.png a Texture2D,
// NAME.wav an AudioClip. A loaded asset is the same object for the whole run and never runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		static string Folder()
		{
			Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
			string dir = game != null && !string.IsNullOrEmpty(game.Location) ? Path.GetDirectoryName(game.Location) : AppContext.BaseDirectory;
			return Path.Combine(dir, "Resources");
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		public static Object Load(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset))
			{
				return asset;
			}
			string file = Path.Combine(Folder(), path);
			if (File.Exists(file + ".json"))
			{
				asset = LoadPrefab(File.ReadAllText(file + ".json"));
			}
			else if (File.Exists(file + ".png"))
			{
				byte[] png = File.ReadAllBytes(file + ".png");
				// Only the width and height come from the PNG header. The pixels stay at their
				// default, where Unity would load the image.
				asset = new Texture2D(ReadBigEndian(png, 16), ReadBigEndian(png, 20));
			}
			else if (File.Exists(file + ".wav"))
			{
				// The clip is empty, with no samples or length, unlike an imported Unity clip.
				asset = new AudioClip();
			}
			else
			{
				return null;
			}
			if (asset.name == null)
			{
				asset.name = Path.GetFileName(path);
			}
			assets[path] = asset;
			return asset;
		}

		static int ReadBigEndian(byte[] data, int at)
		{
			return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
		}

		internal static Type FindType(string name)
		{
			Type type;
			if (!types.TryGetValue(name, out type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetTypes())
					.FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t));
				if (type == null)
				{
					throw new ArgumentException("No type named " + name);
				}
				types[name] = type;
			}
			return type;
		}

		static GameObject LoadPrefab(string json)
		{
			Dictionary<string, Component> ids = new Dictionary<string, Component>();
			List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
			GameObject root;
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				root = Build(doc.RootElement, null, ids, fields);
				foreach (KeyValuePair<Component, JsonElement> entry in fields)
				{
					foreach (JsonProperty p in entry.Value.EnumerateObject())
					{
						if (p.Name != "type" && p.Name != "id")
						{
							SetMember(entry.Key, p.Name, p.Value, ids);
						}
					}
				}
			}
			return root;
		}

		static GameObject Build(JsonElement e, Transform parent, Dictionary<string, Component> ids, List<KeyValuePair<Component, JsonElement>> fields)
		{
			JsonElement v;
			GameObject go = new GameObject(e.GetProperty("name").GetString(), true);
			if (e.TryGetProperty("active", out v))
			{
				go.activeField = v.GetBoolean();
			}
			if (e.TryGetProperty("tag", out v))
			{
				go.tag = v.GetString();
			}
			if (e.TryGetProperty("layer", out v))
			{
				go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
			}
			if (parent != null)
			{
				go.transform.parentField = parent;
				parent.children.Add(go.transform);
			}
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					Type type = FindType(c.GetProperty("type").GetString());
					Component component = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
					JsonElement id;
					if (c.TryGetProperty("id", out id))
					{
						ids[id.GetString()] = component;
					}
					fields.Add(new KeyValuePair<Component, JsonElement>(component, c.Clone()));
				}
			}
			if (e.TryGetProperty("children", out v))
			{
				foreach (JsonElement child in v.EnumerateArray())
				{
					Build(child, go.transform, ids, fields);
				}
			}
			return go;
		}

		static void SetMember(object target, string name, JsonElement value, Dictionary<string, Component> ids)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, Convert(value, f.FieldType, ids));
					return;
				}
				PropertyInfo p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Convert(value, p.PropertyType, ids));
					return;
				}
			}
			throw new ArgumentException(target.GetType().Name + " has no member " + name);
		}

		static object Convert(JsonElement value, Type type, Dictionary<string, Component> ids)
		{
			switch (value.ValueKind)
			{
				case JsonValueKind.Null:
					return null;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return value.GetBoolean();
				case JsonValueKind.Number:
					return System.Convert.ChangeType(value.GetDouble(), type);
				case JsonValueKind.String:
					string s = value.GetString();
					if (type.IsEnum)
					{
						return Enum.Parse(type, s);
					}
					if (s.StartsWith("@") && typeof(Object).IsAssignableFrom(type))
					{
						Component c = ids[s.Substring(1)];
						return type == typeof(GameObject) ? c.gameObject : type == typeof(Transform) ? c.transform : (object)c;
					}
					return s;
				case JsonValueKind.Array:
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					List<object> items = value.EnumerateArray().Select(i => Convert(i, element, ids)).ToList();
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(element, items.Count);
						for (int i = 0; i < items.Count; i++)
						{
							array.SetValue(items[i], i);
						}
						return array;
					}
					System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
					items.ForEach(i => list.Add(i));
					return list;
				default:
					object boxed = Activator.CreateInstance(type);
					foreach (JsonProperty p in value.EnumerateObject())
					{
						FieldInfo f = type.GetField(p.Name);
						f.SetValue(boxed, System.Convert.ChangeType(p.Value.GetDouble(), f.FieldType));
					}
					return boxed;
			}
		}
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>The stand-in has no screen to read: the pixels stay black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = Color.black;
			}
		}

		/// <summary>
		/// Unity uploads changed pixels to the GPU here. Nothing is drawn in this stub, so it does
		/// nothing, and SetPixels takes effect at once.
		/// </summary>
		public void Apply()
		{
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		internal void LoadImage(byte[] png)
		{
			// Only the IHDR size is read and the pixels are reset, unlike Unity's LoadImage, which
			// decodes the image.
			width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
			height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
			pixels = new Color[width * height];
		}

		/// <summary>An 8-bit RGB PNG of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw.WriteByte((byte)(Mathf.Clamp01(c.r) * 255));
					raw.WriteByte((byte)(Mathf.Clamp01(c.g) * 255));
					raw.WriteByte((byte)(Mathf.Clamp01(c.b) * 255));
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Fastest, true))
			{
				raw.WriteTo(z);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8;
			// Colour type 2 is RGB with no alpha channel, so transparency is dropped even where
			// Unity would write it for a texture that has alpha.
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBigEndian(byte[] data, int at, int value)
		{
			data[at] = (byte)(value >> 24);
			data[at + 1] = (byte)(value >> 16);
			data[at + 2] = (byte)(value >> 8);
			data[at + 3] = (byte)value;
		}

		static uint Crc(IEnumerable<byte> data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return ~crc;
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteBigEndian(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, (int)Crc(head.Skip(4).Concat(data)));
			png.Write(head);
			png.Write(data);
			png.Write(crc);
		}
	}

	/// <summary>Fetches the address over HTTP; a coroutine that yields it waits until it is done.</summary>
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> task;
		string failure;

		public WWW(string url)
		{
			task = Fetch(url);
		}

		async Task<byte[]> Fetch(string address)
		{
			try
			{
				HttpResponseMessage response = await client.GetAsync(address).ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					return null;
				}
				return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				failure = e.Message;
				return null;
			}
		}

		/// <summary>Waits for the answer, so that a frame loop that runs faster than the wall clock stays in step.</summary>
		internal bool Wait()
		{
			task.Wait(TimeSpan.FromSeconds(15));
			return task.IsCompleted;
		}

		public string error { get { return Wait() ? failure : null; } }

		public byte[] bytes { get { return Wait() ? task.Result : null; } }

		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(8, 8);
				// Unity decodes the downloaded image here. This stub takes only its size, and a
				// response of 24 bytes or fewer leaves the plain 8 by 8 texture.
				if (bytes != null && bytes.Length > 24)
				{
					tex.LoadImage(bytes);
				}
				return tex;
			}
		}
	}
}

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly System.Collections.Generic.Dictionary<string, string> fields = new System.Collections.Generic.Dictionary<string, string>();
		internal readonly System.Collections.Generic.Dictionary<string, byte[]> files = new System.Collections.Generic.Dictionary<string, byte[]>();

		public void AddField(string fieldName, string value)
		{
			// A repeated name replaces the earlier value, unlike Unity's form, which keeps each
			// field added.
			fields[fieldName] = value;
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			// The file name is dropped, while Unity sends it with the form data.
			files[fieldName] = contents;
		}
	}
}

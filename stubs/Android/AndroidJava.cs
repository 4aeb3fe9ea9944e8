// Stand-in for Unity's Android Java bridge, answering for a stand-in phone: its activity runs
// runnables at once, its window and decor view record the flags, colours and UI visibility that
// are set, its display metrics come from AndroidPhone, and its package manager answers for the
// stand-in's own package.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		/// <summary>
		/// The arguments are ignored and no Java object is made, unlike Unity, which constructs the
		/// Java object with them.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public T Get<T>(string fieldName)
		{
			return (T)fields[fieldName];
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			throw new ArgumentException("No static field " + className + "." + fieldName);
		}

		public void Call(string methodName, params object[] args)
		{
			Call<object>(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			switch (className + "." + methodName)
			{
				// The runnable runs at once on the calling thread, unlike Android, which queues it
				// for the UI thread.
				case "android.app.Activity.runOnUiThread":
					((AndroidJavaRunnable)args[0])();
					return default(T);
				case "android.app.Activity.getWindow":
					return (T)(object)new AndroidJavaObject("android.view.Window");
				case "android.app.Activity.getWindowManager":
					return (T)(object)new AndroidJavaObject("android.view.WindowManager");
				case "android.app.Activity.getPackageName":
					return (T)(object)AndroidPhone.PackageName;
				case "android.app.Activity.getPackageManager":
					return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.getPackageInfo":
					AndroidJavaObject info = new AndroidJavaObject("android.content.pm.PackageInfo");
					info.fields["signatures"] = new AndroidJavaObject[] { new AndroidJavaObject("android.content.pm.Signature") };
					return (T)(object)info;
				case "android.content.pm.Signature.hashCode":
					// Derived from AndroidPhone.PackageName, unlike Android, which hashes the
					// signature's bytes.
					int hash = 17;
					foreach (char c in AndroidPhone.PackageName)
					{
						hash = hash * 31 + c;
					}
					return (T)(object)hash;
				case "android.view.WindowManager.getDefaultDisplay":
					return (T)(object)new AndroidJavaObject("android.view.Display");
				case "android.view.Display.getMetrics":
					AndroidJavaObject metrics = (AndroidJavaObject)args[0];
					metrics.fields["widthPixels"] = AndroidPhone.WidthPixels;
					metrics.fields["heightPixels"] = AndroidPhone.HeightPixels;
					metrics.fields["xdpi"] = AndroidPhone.Dpi;
					metrics.fields["ydpi"] = AndroidPhone.Dpi;
					return default(T);
				case "android.view.Window.setFlags":
					int mask = (int)args[1];
					AndroidPhone.WindowFlags = (AndroidPhone.WindowFlags & ~mask) | ((int)args[0] & mask);
					return default(T);
				case "android.view.Window.setStatusBarColor":
					AndroidPhone.StatusBarColor = (int)args[0];
					return default(T);
				case "android.view.Window.setNavigationBarColor":
					AndroidPhone.NavigationBarColor = (int)args[0];
					return default(T);
				case "android.view.Window.getDecorView":
					return (T)(object)new AndroidJavaObject("android.view.View");
				case "android.view.View.setSystemUiVisibility":
					AndroidPhone.SystemUiVisibility = (int)args[0];
					return default(T);
			}
			throw new ArgumentException("No method " + className + "." + methodName);
		}

		/// <summary>
		/// Releases nothing, unlike Unity, which frees the Java reference.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	/// <summary>Not Unity API: the stand-in phone, whose screen the host sets and whose window the host reads.</summary>
	public static class AndroidPhone
	{
		/// <summary>The stand-in's own package, never the game's.</summary>
		public const string PackageName = "org.standin.phone";

		public static int WidthPixels;
		public static int HeightPixels;
		public static float Dpi;
		public static int WindowFlags;
		public static int SystemUiVisibility;
		public static int StatusBarColor;
		public static int NavigationBarColor;

		static AndroidPhone()
		{
			Reset();
			Host.Resetting += Reset;
		}

		static void Reset()
		{
			WidthPixels = 1920;
			HeightPixels = 1080;
			Dpi = 320f;
			WindowFlags = SystemUiVisibility = StatusBarColor = NavigationBarColor = 0;
		}
	}
}

/*
 * Keeps a context object that reports whether the device has a large screen and checks the app's
 * package identity at startup. Instance searches the scene on every call and creates a new object,
 * kept across scene loads, only when none is found. Awake runs the package check first. Then, on
 * Android, it reads display metrics through JNI and sets largeScreenSize from the physical
 * diagonal. On other platforms the field keeps its default of true.
 */
using System;
using UnityEngine;

public class GameContext : MonoBehaviour
{
	
	static GameContext mGameContext;
	public float timeConter;
	public int intertitalCount;

    //Config
    public bool enableAnalytic = false;
    public GameConfig gameConfig;

    public static GameContext Instance
	{
		get
		{
			// This scene search runs on every access, not only the first.
			mGameContext = FindObjectOfType<GameContext>();
			if(mGameContext == null)
			{
				GameObject go = new GameObject("[GameContext]");
				DontDestroyOnLoad( go );
				
				mGameContext = go.AddComponent<GameContext>();
			}
			return mGameContext;
		}
	}
	
	public bool largeScreenSize = true;

	void Awake()
	{
		CheckSignaturePackage();
		if(Application.platform == RuntimePlatform.Android)
		{
			using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (var metrics = new AndroidJavaClass("android.util.DisplayMetrics"))
				{
					using (var disMetrics = new AndroidJavaObject("android.util.DisplayMetrics"))
					{
						using (var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							using (var windowManager = activity.Call<AndroidJavaObject>("getWindowManager"))
							{
								using (var defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
								{
									defaultDisplay.Call("getMetrics", disMetrics);
									float heightPixels = disMetrics.Get<int>("heightPixels");
									float widthPixels = disMetrics.Get<int>("widthPixels");
									float xdpi = disMetrics.Get<float>("xdpi");
									float ydpi = disMetrics.Get<float>("ydpi");
									// Width and height in inches are pixels divided by dots per
									// inch. For example, 1080/400 = 2.7 and 1920/400 = 4.8 give a
									// diagonal of about 5.5, which is above 4.5, so that device
									// counts as large.
									double diagInch = Math.Sqrt(Math.Pow(widthPixels / xdpi, 2) + Math.Pow(heightPixels / ydpi, 2));
									largeScreenSize = diagInch > Const.ZOOM_PHONE_MAX_SIZE;
								}
							}
						}
					}
				}
			}
		}

	}

	public void CheckSignaturePackage ()
	{
		AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject> ("currentActivity");
		string bundleIdentifier = activity.Call<string> ("getPackageName");

		// Quits when the running package name differs from the one in Const.
		if (bundleIdentifier != Const.PACKAGE_NAME) {
			Application.Quit ();
		}

		// Android PackageManager flag that makes getPackageInfo fill the signatures array.
		int GET_SIGNATURES = 64;

		AndroidJavaObject packageManager = activity.Call<AndroidJavaObject> ("getPackageManager");
		AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo",bundleIdentifier,GET_SIGNATURES);

		AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]> ("signatures");

		string actualSignatureHashCode = string.Empty;
		// Each pass overwrites the string, so afterwards it holds the hex hashCode of the last
		// signature, or stays empty if the array is empty; here it is only logged.
		for (int i=0; i < signatures.Length; i++)
		{			
			actualSignatureHashCode = signatures[i].Call<int> ("hashCode").ToString ("X");
		}

		Debug.Log("SIGNATURE_HASHCODE: " + actualSignatureHashCode);
	}
}

using System;
using System.Collections;
using UnityEngine;

public class BPNetworkUtils
{
	public static bool IsNetworkAvailable
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	/// <summary>
	/// Puts the image at url on the texture, then calls onDownloaded. A failed download is logged
	/// and calls nothing.
	/// </summary>
	public static IEnumerator DownloadImage(UITexture texture, string url, Action onDownloaded)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			BPDebug.LogMessage("Download failed: " + url + " " + www.error);
			yield break;
		}
		texture.mainTexture = www.texture;
		if (onDownloaded != null)
		{
			onDownloaded();
		}
	}
}

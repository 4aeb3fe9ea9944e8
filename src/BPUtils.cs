/*
 * Forwards to Utils.FindOrLoadResource: the scene's T, else a new prefab copy.
 */
using UnityEngine;

public static class BPUtils
{
	public static T FindOrLoadResource<T>(string path) where T : Component
	{
		return Utils.FindOrLoadResource<T>(path);
	}
}

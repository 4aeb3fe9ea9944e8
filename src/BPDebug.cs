/*
 * Sends the game's log messages on to Unity's Debug.Log unchanged.
 */
using UnityEngine;

public class BPDebug
{
	public static void LogMessage(string message)
	{
		Debug.Log(message);
	}
}

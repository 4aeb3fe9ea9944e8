using UnityEngine;

/// <summary>
/// Reports the game's events. The analytics service is not part of the game: an event is logged
/// while reporting is enabled.
/// </summary>
public class GoogleAnalyticManager : MonoBehaviour
{
	private static GoogleAnalyticManager instance;

	private bool isEnable;

	public static GoogleAnalyticManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[GoogleAnalyticManager]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GoogleAnalyticManager>();
			}
			return instance;
		}
	}

	public void Init(bool enable)
	{
		isEnable = enable;
	}

	public void ReportEvent(EventCategory category, string action)
	{
		if (isEnable)
		{
			Debug.Log("Analytic: " + category + " " + action);
		}
	}
}

// Stand-in for the OneSignal push service: it records the set-up that the game asks for.
using System.Collections.Generic;

public static class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	internal static string appId;
	internal static bool inAppAlerts;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationDelegate)
	{
		OneSignal.appId = appId;
	}

	public static void EnableInAppAlertNotification(bool enable)
	{
		inAppAlerts = enable;
	}
}

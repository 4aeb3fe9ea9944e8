/// <summary>
/// Names the Facebook tasks and their outcomes that a FacebookTaskFinishDelegate reports, with a
/// message string.
/// </summary>
public enum FacebookAction
{
	None,
	Init,
	Login,
	PostScreenShot,
	PostScreenShotWindow,
	InviteFriend,
	PostFeed,
	InviteFriendSelector
}

public enum TaskState
{
	Success,
	Error,
	Cancel,
	PermisionNotPermitted
}

public delegate void FacebookTaskFinishDelegate(FacebookAction action, TaskState state, string message);

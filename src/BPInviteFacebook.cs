/// <summary>
/// Invites the player's friends through BPFacebook, with the limits of the game's config.
/// </summary>
public class BPInviteFacebook
{
	private static BPInviteFacebook instance;

	public static BPInviteFacebook Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new BPInviteFacebook();
			}
			return instance;
		}
	}

	public void InviteFriend(GameConfig config, FacebookTaskFinishDelegate onFinish)
	{
		if (config != null)
		{
			GameContext.Instance.gameConfig = config;
		}
		BPFacebook.Instance.InviteFriend(onFinish);
	}

	/// <summary>
	/// The invite for a player who is logged in already; nothing otherwise.
	/// </summary>
	public void CheckInvite(GameConfig config, FacebookTaskFinishDelegate onFinish)
	{
		if (FB.IsLoggedIn)
		{
			InviteFriend(config, onFinish);
		}
	}
}

/*
 * Tests BPFacebook and BPInviteFacebook against the FacebookHost fake: initialization, login,
 * permission refusals, paged friend invites and posts. Report records each callback as "action
 * state", ignoring the message, so the assertions check callbacks in order. Friends adds names to
 * the fake's friend list, and FacebookHost.Requests keeps one id array for each invite request
 * sent.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest
{
	readonly List<string> reports = new List<string>();

	void Report(FacebookAction action, TaskState state, string message)
	{
		reports.Add(action + " " + state);
	}

	static void Friends(int count)
	{
		FacebookHost.Friends.AddRange(Enumerable.Range(0, count).Select(i => "Friend " + i));
	}

	[Fact]
	public void InitReportsAndLoginReplaysTheWaitingInvite()
	{
		GameObject go = new GameObject("[BPFacebook]");
		// The object is created inactive so Init(Report) is registered before BPFacebook wakes.
		// Activation then completes initialization.
		go.SetActive(false);
		BPFacebook facebook = go.AddComponent<BPFacebook>();
		facebook.Init(Report);
		go.SetActive(true);
		Assert.True(facebook.IsInit);
		Friends(2);
		// Invoking InviteFriend before any login logs in first and then replays the waiting
		// invite, giving reports in the order Init, Login, InviteFriend.
		facebook.InviteFriend(Report);
		Host.Step();

		Assert.Equal(new[] { "Init Success", "Login Success", "InviteFriend Success" }, reports);
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(new[] { "friend0", "friend1" }, FacebookHost.Requests.Single());
	}

	[Fact]
	public void ARefusedLoginReportsTheError()
	{
		FacebookHost.UserRefusesLogin = true;
		BPFacebook.Instance.RegisterLoginEvent(Report);
		// Login is a coroutine started directly. A refusal reports "Login Error" and the user
		// stays logged out.
		BPFacebook.Instance.StartCoroutine(BPFacebook.Instance.Login());
		Assert.Equal(new[] { "Login Error" }, reports);
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void RefusedPermissionsAreReportedAsNotPermitted()
	{
		FacebookHost.RefusedPermissions.UnionWith(new[] { "publish_actions", "user_friends" });
		// With both permissions refused, PostFeed and OpenNativeSelector each report "Login
		// PermisionNotPermitted", and nothing is posted.
		BPFacebook.Instance.PostFeed("Hi", "Game", "Fun", "http://example.com", "", Report);
		BPFacebook.Instance.OpenNativeSelector("Select", "Play", Report);
		Assert.Equal(new[] { "Login PermisionNotPermitted", "Login PermisionNotPermitted" }, reports);
		Assert.Empty(FacebookHost.Posts);
	}

	[Fact]
	public void InvitesPageTheFriendsFiftyAtATimeUpToTheConfigsMaximum()
	{
		Friends(120);
		GameContext.Instance.gameConfig = new GameConfig { MaxFriendToShow = 30 };
		// Pages start at friends 0, 50 and 100 and are capped at MaxFriendToShow 30. The third
		// page holds only 20, indices 100–119, and the fourth wraps back to 0. The single friends
		// added between calls do not change these counts.
		for (int i = 0; i < 4; i++)
		{
			BPInviteFacebook.Instance.InviteFriend(null, Report);
			Friends(1);
		}
		Host.Step();
		Assert.Equal(new[] { 30, 30, 20, 30 }, FacebookHost.Requests.Select(r => r.Length));
		Assert.Equal(new[] { "friend0", "friend50", "friend100", "friend0" }, FacebookHost.Requests.Select(r => r[0]));
		Assert.Equal(4, reports.Count(r => r == "InviteFriend Success"));

		GameContext.Instance.gameConfig = null;
		FacebookHost.UserCancelsRequest = true;
		// With no config and a cancelled request, CheckInvite reports "InviteFriend Cancel".
		BPInviteFacebook.Instance.CheckInvite(null, Report);
		Assert.Equal("InviteFriend Cancel", reports.Last());
	}

	[Fact]
	public void WithoutFriendsTheNativeSelectorOpensAndCheckInviteWaitsForALogin()
	{
		// Logged out, CheckInvite reports nothing and does not log in.
		BPInviteFacebook.Instance.CheckInvite(null, Report);
		Assert.Empty(reports);
		Assert.False(FB.IsLoggedIn);

		Friends(60);
		// With no config and 60 friends, one request carries 50 ids, the page size.
		BPFacebook.Instance.InviteFriend(Report);
		Assert.Equal(50, FacebookHost.Requests.Single().Length);

		Host.Reset();
		reports.Clear();
		// With no friends at all, the invite falls back to the native selector.
		BPFacebook.Instance.InviteFriend(Report);
		Host.Step();
		Assert.Equal("InviteFriendSelector Success", reports.Last());
	}

	[Fact]
	public void PostsAskToPublishFirstThenPostTheFeedAndTheScreenShot()
	{
		BPFacebook.Instance.PostFeed("Hi", "Game", "Fun", "http://example.com", "", Report);
		BPFacebook.Instance.PostScreenShot("Look", Report);
		// Both posts wait for the step, then go to /me/feed and /me/photos in call order.
		Host.Step();
		Assert.Equal(new[] { "/me/feed: Hi", "/me/photos: Look" }, FacebookHost.Posts);
		Assert.Equal(new[] { "PostFeed Success", "PostScreenShot Success" }, reports);
	}
}

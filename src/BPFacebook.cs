/*
 * Wraps the Facebook SDK for a Unity game. It initializes the SDK on Awake, logs in and checks for
 * extra permissions, posts screenshots or feed stories, and sends app requests to friends.
 * Outcomes go through the single delegate held in onTaskFinishCallback, tagged with a
 * FacebookAction and a TaskState, and most public entry points replace that delegate. When a
 * request needs a login or a permission it is not yet known to have, the method stores itself in
 * actionAfterLogin and its arguments in fields, then starts a login coroutine. The login paths
 * confirm the permission through /me/permissions and call DoActionOnLoginFinish, which replays the
 * stored request and clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using System;

/// <summary>
/// Facebook helper.
/// This class helps to : log in, post to facebook, invite friends, share links
/// </summary>

public class BPFacebook : MonoBehaviour
{
	private const string apiVersion = "v2.3";

	//Callback and state variables
	private FacebookAction actionAfterLogin;
	/// <summary>
	/// Set to true once a permissions response mentions publish_actions, and never set back to
	/// false in this class. After that, the post methods skip the login round-trip.
	/// </summary>
	private bool publishActionPermissed;
	private bool userFriendsPermissed;

	private void Awake ()
	{
		// OnInitComplete sets isInit, and the login coroutines poll that flag before touching
		// FB.Login or FB.API.
		FB.Init (OnInitComplete, null, null);
	}

	/// <summary>
	/// Init and RegisterLoginEvent both just replace the shared delegate. Any later action method
	/// that is given a callback replaces it again.
	/// </summary>
	public  void Init (FacebookTaskFinishDelegate onTaskFinishCallback)
	{
		this.onTaskFinishCallback = onTaskFinishCallback;
	}

	private bool isInit = false;

	public bool IsInit {
		get {
			return isInit;
		}
	}

	private void OnInitComplete ()
	{
		isInit = true;
		BPDebug.LogMessage ("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		// The delegate is optional here. If none has been registered by the time init completes,
		// the Init event is not delivered.
		if (onTaskFinishCallback != null) {
			onTaskFinishCallback.Invoke (FacebookAction.Init, TaskState.Success, "InitFinish");
		}
	}


	FacebookTaskFinishDelegate onTaskFinishCallback;

	private static BPFacebook instance;

	/// <summary>
	/// On first access, creates a "[BPFacebook]" object that survives scene loads. AddComponent
	/// runs Awake at once, so FB.Init starts on that first access.
	/// </summary>
	public static BPFacebook Instance {
		get {
			if (instance == null) {
				var bproot = new GameObject ("[BPFacebook]");
				GameObject.DontDestroyOnLoad (bproot);
				instance = bproot.AddComponent <BPFacebook> ();
			}
			return instance;
		}
	}

	public void RegisterLoginEvent (FacebookTaskFinishDelegate onTaskCallback)
	{					
		this.onTaskFinishCallback = onTaskCallback;
	}

	#region User and Login	

	/// <summary>
	/// Polls at each end of frame until init has completed. It then logs in with an empty
	/// permission scope, or treats an existing session as success. The final yield only ends the
	/// coroutine, and the login result arrives later through the callback.
	/// </summary>
	public IEnumerator Login ()
	{		
		while (!isInit) {
			yield return new WaitForEndOfFrame ();
		}

		if (!FB.IsLoggedIn) {		
			FB.Login (string.Empty, (FBResult result) => {
				BPDebug.LogMessage (string.Format ("FB.IsLoggedIn:{0}|| result.Error:{1} || result.Text:{2}", FB.IsLoggedIn, result.Error, result.Text));
				if (FB.IsLoggedIn) {
					OnLoginSuccess ();
				} else {
					if (onTaskFinishCallback != null) {
						// On failure the pending actionAfterLogin is left as it is, so a later
						// successful login still replays it.
						onTaskFinishCallback.Invoke (FacebookAction.Login, TaskState.Error, result.Text);
					}
				}
			});
		} else {
			BPDebug.LogMessage (string.Format ("FB.IsLoggedIn:{0}", FB.IsLoggedIn));
			OnLoginSuccess ();
		}

		yield return null;
	}

	/// <summary>
	/// Reports Login success first, then replays any queued request.
	/// </summary>
	private void OnLoginSuccess ()
	{
		if (onTaskFinishCallback != null) {
			onTaskFinishCallback.Invoke (FacebookAction.Login, TaskState.Success, "User login");
		}
		if (actionAfterLogin != FacebookAction.None) {			
			DoActionOnLoginFinish ();
		}
	}

	public IEnumerator LoginForUserFriend ()
	{
		while (!isInit) {
			yield return new WaitForEndOfFrame ();
		}

		if (!FB.IsLoggedIn) {
		
			FB.Login ("user_friends", OnLoginForUserFriendsCallback);
		} else {
		
			// The check is a substring search of the raw response text, not a parse of the
			// permission list. If the text lacks the name, the login dialog is shown to ask for
			// that permission.
			FB.API ("/me/permissions", Facebook.HttpMethod.GET, response => {
				if (response.Text.Contains ("user_friends")) {
					userFriendsPermissed = true;
					DoActionOnLoginFinish ();
				} else {
				
					FB.Login ("user_friends", OnLoginForUserFriendsCallback);
				}
			
			});
		}
		yield return null;
	}

	/// <summary>
	/// Works the same way as LoginForUserFriend, but for publish_actions, which PostFeed and the
	/// screenshot methods wait on.
	/// </summary>
	public IEnumerator LoginForPushlishAction ()
	{		
		while (!isInit) {
			yield return new WaitForEndOfFrame ();
		}
		if (!FB.IsLoggedIn) {
			FB.Login ("publish_actions", OnLoginForPublishActionCallback);
		} else {
			FB.API ("/me/permissions", Facebook.HttpMethod.GET, response => {
				if (response.Text.Contains ("publish_actions")) {
					publishActionPermissed = true;
					DoActionOnLoginFinish ();
				} else {
					FB.Login ("publish_actions", OnLoginForPublishActionCallback);
				}
			
			});
		}

		yield return null;
	}

	/// <summary>
	/// The login result itself is not read. Whether the permission was granted is judged only by
	/// querying /me/permissions again.
	/// </summary>
	private void OnLoginForUserFriendsCallback (FBResult result)
	{        
		FB.API ("/me/permissions", Facebook.HttpMethod.GET, response => {
			if (response.Text.Contains ("user_friends")) {
				userFriendsPermissed = true;
				DoActionOnLoginFinish ();
			} else if (onTaskFinishCallback != null) {
				onTaskFinishCallback.Invoke (FacebookAction.Login, TaskState.PermisionNotPermitted, "Don't have permission");
			}
		});
	}

	private void OnLoginForPublishActionCallback (FBResult result)
	{		
		FB.API ("/me/permissions", Facebook.HttpMethod.GET, response => {
			if (response.Text.Contains ("publish_actions")) {
				publishActionPermissed = true;
				DoActionOnLoginFinish ();
			} else if (onTaskFinishCallback != null) {
				onTaskFinishCallback.Invoke (FacebookAction.Login, TaskState.PermisionNotPermitted, "Don't have permission");
			}
		});
	}

	#endregion

	#region Feed Action

	/// <summary>
	/// Replays the queued request with the arguments saved in fields. Passing onTaskFinishCallback
	/// back in reassigns the delegate to itself. When nothing is queued, no case matches and only
	/// the reset runs. Resetting to None afterwards stops a later login from repeating the request.
	/// </summary>
	private void DoActionOnLoginFinish ()
	{
		switch (actionAfterLogin) {
		case FacebookAction.PostScreenShot:
			PostScreenShot (postScreenshot_content, onTaskFinishCallback);
			break;
	
		case FacebookAction.PostScreenShotWindow:
			PostScreenShotWindow (postScreenshot_content, onTaskFinishCallback);		
			break;
		case FacebookAction.InviteFriend:			
			InviteFriend (onTaskFinishCallback);		
			break;	

		case FacebookAction.PostFeed:
			PostFeed (postFeed_message, postFeed_name, postFeed_description, postFeed_link, postFeed_picture, onTaskFinishCallback);
			break;

		case FacebookAction.InviteFriendSelector:
			OpenNativeSelector (friendSelector_title, friendSelector_message, onTaskFinishCallback);
			break;

		}
		actionAfterLogin = FacebookAction.None;
	}

	//FRIEND , INVITE FRIENDS RELATED============

	ArrayList inviteFriend_friendIds;
	/// <summary>
	/// inviteFriend_friendIds, inviteFriend_names and inviteFriend_avatar are parallel lists: the
	/// same index refers to one friend in all three. A null ID list means the friend list has not
	/// been fetched yet.
	/// </summary>
	ArrayList inviteFriend_avatar = new ArrayList ();
	ArrayList inviteFriend_names = new ArrayList ();
	string inviteFriend_title = "Invite Friend";
	string inviteFriend_message = "Hi friend, This is great game to play";

	/// <summary>
	/// Start of the next page of 50 cached friends that OpenFriendSelector will offer.
	/// </summary>
	int inviteFriend_index = 0;

	/// <summary>
	/// Needs only a login, not the user_friends permission. The first call fetches up to 1000
	/// invitable friends, and later calls page through the cached lists without fetching again.
	/// </summary>
	public void InviteFriend (FacebookTaskFinishDelegate onActionFinishCallback)
	{		
		if (onActionFinishCallback != null) {
			this.onTaskFinishCallback = onActionFinishCallback;
		}
		if (!FB.IsLoggedIn) {
			actionAfterLogin = FacebookAction.InviteFriend;
			StartCoroutine (Login ());
			return;
		}
		if (inviteFriend_friendIds == null) {
			inviteFriend_friendIds = new ArrayList ();
			inviteFriend_names = new ArrayList ();
			inviteFriend_avatar = new ArrayList ();
		
			FB.API (
				"/v2.3/me/invitable_friends?limit=1000", 
				Facebook.HttpMethod.GET, 
				GetListFriendCallBack
			);
		} else {
			OpenFriendSelector ();			
		}
	}

	public void GetListFriendCallBack (FBResult result)
	{				
		// On error the ID list is set back to null, so the next InviteFriend call fetches again.
		if (!string.IsNullOrEmpty (result.Error)) {
			inviteFriend_friendIds = null;
			onTaskFinishCallback.Invoke (FacebookAction.InviteFriend, TaskState.Error, result.Text);					
		} else {
						
			// Expects a "data" array whose entries hold "id", "name" and "picture"→"data"→"url".
			// Each entry is appended to the three lists in the same order, which keeps them
			// aligned.
			Dictionary<string, object> dict = Json.Deserialize (result.Text) as Dictionary<string, object>;
			List<object> friends = (List<object>)dict ["data"];
		
			for (int i = 0; i < friends.Count; i++) {
				Dictionary<string, object> frieldDic = (Dictionary<string, object>)friends [i];
				string id = (string)frieldDic ["id"];
				string name = (string)frieldDic ["name"];
			
				inviteFriend_names.Add (name);
							
				Dictionary<string, object> picture_data = (Dictionary<string, object>)frieldDic ["picture"];			
				Dictionary<string, object> url_data = (Dictionary<string, object>)picture_data ["data"];			
				string img_url = (string)url_data ["url"];			
				inviteFriend_avatar.Add (img_url);
			
				inviteFriend_friendIds.Add (id);
			}
			OpenFriendSelector ();			
		}			
	}

	/// <summary>
	/// Pages through the cache 50 at a time and wraps to the start. With 120 friends, successive
	/// calls show 0–49, 50–99, then 100–119; after the third call the index is 150, which is at
	/// least 120, so it resets to 0. An empty list falls back to the native selector.
	/// </summary>
	private void OpenFriendSelector ()
	{
		if (inviteFriend_friendIds.Count > 0) {
			ArrayList friendToShow = new ArrayList ();
			ArrayList friendNameToShow = new ArrayList ();
			ArrayList friendAvatarToShow = new ArrayList ();			
		
			// The value from game config only trims the page that was already chosen. The page
			// itself is fixed at 50, so a value above 50 still sends at most 50 IDs.
			int maxFriendToInvite = 50;
			if (GameContext.Instance.gameConfig != null) {
				maxFriendToInvite = GameContext.Instance.gameConfig.MaxFriendToShow;
			}
			int numFriendChoose = 50;
			int friendIndex = 0;
			for (int i = 0; i < numFriendChoose; i++) {
				friendIndex = i + inviteFriend_index;
				if (friendIndex < inviteFriend_friendIds.Count) {
					friendToShow.Add (inviteFriend_friendIds [friendIndex]);
					friendNameToShow.Add (inviteFriend_names [friendIndex]);
					friendAvatarToShow.Add (inviteFriend_avatar [friendIndex]);						
				}
			}
			inviteFriend_index += numFriendChoose;
			if (inviteFriend_index >= inviteFriend_friendIds.Count) {
				inviteFriend_index = 0;
			}
			bool useCustomFriendSelector = false;
			if (useCustomFriendSelector) {
				OpenCussomSelector (friendToShow, friendNameToShow, friendAvatarToShow, maxFriendToInvite);
			} else {
				ArrayList remain = new ArrayList ();
				for (int i = 0; i < maxFriendToInvite && i < friendToShow.Count; i++) {
					remain.Add (friendToShow [i]);
				}			
				CallAppRequest (remain);
			}
		} else {
			OpenNativeSelector ("Select Friend", "Hello fans of Super Mario Bros", onTaskFinishCallback);
		}
	}

	void OpenCussomSelector (ArrayList friendToShow, ArrayList friendNameToShow, ArrayList friendAvatarToShow, int maxFriendToInvite)
	{
	}

	/// <summary>
	/// Copies the IDs into a string array and passes the count as the maximum number of recipients,
	/// so the request dialog targets exactly these friends.
	/// </summary>
	void CallAppRequest (ArrayList friendIdList)
	{
		string[] arr = null;
		int countOfArr = 0;
		countOfArr = friendIdList.Count;
		arr = new string[countOfArr];
		for (int i = 0; i < countOfArr; i++) {
			arr [i] = (string)friendIdList [i];
		}
		FB.AppRequest (
			inviteFriend_message,
			arr,
			null,
			null,
			countOfArr,
			string.Empty,
			inviteFriend_title,
			OnAppRequestCallback
		);
	}

	void OnAppRequestCallback (FBResult result)
	{
		if (onTaskFinishCallback != null) {					
			// The result is classified by substring, in this order: "error", then "cancelled",
			// then "request" together with "to" counts as success. Text that matches none of these
			// sends no callback.
			if (!string.IsNullOrEmpty (result.Error) || result.Text.Contains ("error")) {
				onTaskFinishCallback.Invoke (FacebookAction.InviteFriend, TaskState.Error, result.Text);
			} else {				
				if (result.Text.Contains ("cancelled")) {
					onTaskFinishCallback.Invoke (FacebookAction.InviteFriend, TaskState.Cancel, result.Text);
				} else if (result.Text.Contains ("request") && result.Text.Contains ("to")) {
					onTaskFinishCallback.Invoke (FacebookAction.InviteFriend, TaskState.Success, result.Text);
				}

			}	
		}
	}

	//POST SCREEN SHOT===
	
	string postScreenshot_content = string.Empty;

	/// <summary>
	/// Stores the content and callback. When publish permission is missing, it queues itself so
	/// DoActionOnLoginFinish can call it again after login.
	/// </summary>
	public void PostScreenShotWindow (string defaultConftent, FacebookTaskFinishDelegate onActionFinishCallback)
	{
		this.onTaskFinishCallback = onActionFinishCallback;
		postScreenshot_content = defaultConftent;
		if (!publishActionPermissed) {
			actionAfterLogin = FacebookAction.PostScreenShotWindow;
			StartCoroutine (LoginForPushlishAction ());
		}
	}

	public void PostScreenShot (string content, FacebookTaskFinishDelegate onActionFinishCallback)
	{
		this.onTaskFinishCallback = onActionFinishCallback;
		postScreenshot_content = content;
		if (!publishActionPermissed) {
			actionAfterLogin = FacebookAction.PostScreenShot;
			StartCoroutine (LoginForPushlishAction ());
		} else {
			// With permission held, it captures the screen, PNG-encodes it and uploads it as
			// multipart form data to /me/photos, with the content as the message.
			StartCoroutine (TakeScreenShot ((Texture2D tex) => {
				WWWForm form = new WWWForm ();
				form.AddBinaryData ("image", tex.EncodeToPNG (), "ScreenShot.png");
				form.AddField ("message", content);
				FB.API ("/me/photos", Facebook.HttpMethod.POST, PostPhotoCallBack, form);
			}));
		}
	}


	private void PostPhotoCallBack (FBResult result)
	{
		// A success report needs both "id" and "post_id" in the response text.
		if (!string.IsNullOrEmpty (result.Error) || result.Text.Contains ("error")) {
			onTaskFinishCallback.Invoke (FacebookAction.PostScreenShot, TaskState.Error, result.Text);
		} else {
			if (result.Text.Contains ("cancelled")) {
				onTaskFinishCallback.Invoke (FacebookAction.PostScreenShot, TaskState.Cancel, result.Text);
			} else if (result.Text.Contains ("id") && result.Text.Contains ("post_id")) {
				onTaskFinishCallback.Invoke (FacebookAction.PostScreenShot, TaskState.Success, result.Text);
			}				
		}	
	}

	string postFeed_message = string.Empty;
	string postFeed_name = string.Empty;
	string postFeed_description = string.Empty;
	string postFeed_link = string.Empty;
	string postFeed_picture = string.Empty;

	/// <summary>
	/// The arguments are saved to fields only when the post has to wait for login. Otherwise the
	/// five strings go straight to /me/feed.
	/// </summary>
	public void PostFeed (string message, string name, string description, string link, string picture, FacebookTaskFinishDelegate onActionFinishCallback)
	{		
		this.onTaskFinishCallback = onActionFinishCallback;

		if (!publishActionPermissed) {
			postFeed_message = message;
			postFeed_name = name;
			postFeed_description = description;
			postFeed_link = link;
			postFeed_picture = picture;
			actionAfterLogin = FacebookAction.PostFeed;
			StartCoroutine (LoginForPushlishAction ());
		} else {
			Dictionary<string, string> FB_params = new Dictionary<string, string> ();
			FB_params.Add ("message", message);
			FB_params.Add ("name", name);
			FB_params.Add ("description", description);
			FB_params.Add ("link", link);
			FB_params.Add ("picture", picture);
			FB.API ("/me/feed", Facebook.HttpMethod.POST, PostFeedCallback, FB_params);
		}
	}

	private void PostFeedCallback (FBResult result)
	{	
		BPDebug.LogMessage (result.Text);
		// "id" is tested before "cancelled", so a response containing both counts as success.
		if (!string.IsNullOrEmpty (result.Error) || result.Text.Contains ("error")) {
			onTaskFinishCallback.Invoke (FacebookAction.PostFeed, TaskState.Error, result.Text);
		} else if (result.Text.Contains ("id")) {
			onTaskFinishCallback.Invoke (FacebookAction.PostFeed, TaskState.Success, result.Text);
		} else if (result.Text.Contains ("cancelled")) {
			onTaskFinishCallback.Invoke (FacebookAction.PostFeed, TaskState.Cancel, result.Text);
		}
	}
	// SCREEN SHOT =============================


	public IEnumerator TakeScreenShot (Action<Texture2D> successCallback)
	{
		// ReadPixels reads the frame being rendered, so waiting for the end of the frame ensures
		// the whole screen has been drawn before it is copied.
		yield return new WaitForEndOfFrame ();
	
		Screen.fullScreen = true; 	
	
		int width = Screen.width;
		int height = Screen.height;
		// An RGB24 texture the size of the screen with no mipmaps. The callback receives it, and
		// this method does not destroy it.
		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		// Apply uploads the read pixels to the texture so that later use sees them.
		tex.Apply ();

		if (successCallback != null) {
			successCallback (tex);
		}
	}


	//NATIVE UI - INVITE FRIENDS
	//SHOW FRIEND CALL
	#region INVITE_FRIEND_SELECTOR

	private string friendSelector_title;
	private string friendSelector_message;

	/// <summary>
	/// Title and message are stored before the permission check so that a replay after
	/// LoginForUserFriend can reuse them. As set here, the local INVITE_FRIEND_* values leave
	/// maxRecipients, excludeIDs and filters null, so the dialog opens with no preset recipients or
	/// filters and with "{}" as its data.
	/// </summary>
	public void OpenNativeSelector (string title, string message, FacebookTaskFinishDelegate onActionFinishCallback)
	{
		friendSelector_title = title;
		friendSelector_message = message;

		string[] INVITE_FRIEND_FILTERS = new string[] {"None (default)", "app_users", "app_non_users"};
		int INVITE_FRIEND_FILTER_INDEX = 0;
		List<string> INVITE_FRIEND_FILTER_NAMES = new List<string> ();
		List<string> INVITE_FRIEND_FILTER_EXCLUDES = new List<string> ();
		int INVITE_FRIEND_FILTER_CUSTOM_COUNT = 0;
		string INVITE_FRIEND_DATA = @"{}";
		string INVITE_FRIEND_EXCLUDES = string.Empty;
		string INVITE_FRIEND_MAX_RECIPIENTS = string.Empty;

		if (onActionFinishCallback != null) {
			this.onTaskFinishCallback = onActionFinishCallback;
		}
		if (!userFriendsPermissed) {
			actionAfterLogin = FacebookAction.InviteFriendSelector;
			StartCoroutine (LoginForUserFriend ());
			return;
		}
		int? maxRecipients = null;
		if (INVITE_FRIEND_MAX_RECIPIENTS != string.Empty) {
			try {
				maxRecipients = int.Parse (INVITE_FRIEND_MAX_RECIPIENTS);
			} catch (Exception ex) {
				onActionFinishCallback (FacebookAction.InviteFriendSelector, TaskState.Error, ex.Message);
			}
		}
		string[] excludeIDs = INVITE_FRIEND_EXCLUDES == string.Empty ? null : INVITE_FRIEND_EXCLUDES.Split (',');
		List<object> filters = new List<object> ();
		if (INVITE_FRIEND_FILTER_INDEX > 0) {
			filters.Add (INVITE_FRIEND_FILTERS [INVITE_FRIEND_FILTER_INDEX]);
		}
		if (INVITE_FRIEND_FILTER_CUSTOM_COUNT > 0) {
			for (int i = 0; i < INVITE_FRIEND_FILTER_CUSTOM_COUNT; i++) {
				filters.Add (new FBAppRequestsFilterGroup (INVITE_FRIEND_FILTER_NAMES [i], INVITE_FRIEND_FILTER_EXCLUDES [i].Split (',').ToList ()));
			}
		}

		FB.AppRequest (friendSelector_message,
                null, filters.Count > 0 ? filters : null, excludeIDs, maxRecipients, INVITE_FRIEND_DATA, friendSelector_title, InviteFriendSelectorCallback);
	}

	public void InviteFriendSelectorCallback (FBResult result)
	{
		BPDebug.LogMessage (result.Text);
		if (onTaskFinishCallback != null) {					
			// A non-empty Error reports Error. "cancelled" with no error reports Cancel. After
			// that, the "request"/"to" success test runs before the "error" text test, which is
			// the reverse of the order in OnAppRequestCallback.
			if (!string.IsNullOrEmpty (result.Error) || result.Text.Contains ("cancelled")) {
				onTaskFinishCallback.Invoke (FacebookAction.InviteFriendSelector, string.IsNullOrEmpty (result.Error) ? TaskState.Cancel : TaskState.Error, result.Text);
			} else {
				if (result.Text.Contains ("request") && result.Text.Contains ("to")) {
					onTaskFinishCallback.Invoke (FacebookAction.InviteFriendSelector, TaskState.Success, result.Text);
				} else if (result.Text.Contains ("error")) {
					onTaskFinishCallback.Invoke (FacebookAction.InviteFriendSelector, TaskState.Error, result.Text);					
				}

			}	
		}		
	}
	#endregion
}

#endregion

/*
 * Runs one level. It wires up the player and the HUD for the current mode, warms object pools,
 * tracks score and coins, and on a win, a death or a rescue writes progress through PrefManager
 * and loads the next scene. Awake chooses the HUD that AddScore, AddCoin and the Cmd property rely
 * on, then seeds the counters from saved values. GameWin advances the level and turns progress
 * into lives. GameOver offers a rescue by Facebook login, invite or reward video. Each rescue path
 * first saves a reset state and restores the earlier level, coins and score only on success.
 */
using ElleVia;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	bool isWin;
	int collectedScore;
	int collectedCoin;
	int maxMissionCoin;
	Player player;
	HudManager hudManager;
	Transform playerTrans;
	PipeMovement pipeMovement;
	public Vector2 standarMapMinXY;
	public Vector2 standarMapMaxXY;
	public Vector2 mapMinXY;
	public Vector2 mapMaxXY;
    /// <summary>
    /// Top Y bound the camera may rise to; CameraFollow reads it in Start when not on a large
    /// Classic screen.
    /// </summary>
    public float maxableY = 5.0f;
    public HudManager standardHUD;
	public HudManager modernHUD;
	public HudManager zoomHUD;
	public int maxTime = 300;
	public string music;
	/// <summary>
	/// Camera background colour, applied by CameraFollow in Start.
	/// </summary>
	public Color color = new Color(0.359375f, 0.578125f, 0.984375f);
	public GameMode gameMode;

	private static GameManager instance = null;
	public static GameManager Instance
	{
		get {
			// ReloadCurrentScence reads the static field directly rather than this getter, so it
			// depends on Instance having been read before it runs.
			instance = FindObjectOfType<GameManager>();
			if (instance == null)
			{
				// Unlike GameContext, the object created here is not kept across scene loads.
				instance = new GameObject("GameManager").AddComponent<GameManager>();
			}
			
			return instance;
		}
	}
	
	void Awake()
	{       
		FadeEffect.FadeIn();
		gameMode = PrefManager.GetGameMode();
		AudioListener.pause = false;
		player = FindObjectOfType<Player>();
		// Awake needs a Player in the scene; CameraFollow reads this transform through
		// PlayerTrans.
		playerTrans = player.gameObject.transform;
		pipeMovement = FindObjectOfType<PipeMovement>();
		// Classic mode uses the standard or the zoomed HUD depending on screen size; any other
		// mode uses the modern HUD.
		if (gameMode == GameMode.Classic)
		{
			if(GameContext.Instance.largeScreenSize)
			{
				SetStandardHUDActive(true);
				SetZoomHudActive(false);
			}
			else
			{
				SetStandardHUDActive(false);
				SetZoomHudActive(true);
			}
			SetModernHUDActive(false);
		}
		else
		{
			SetStandardHUDActive(false);
			SetZoomHudActive(false);
			SetModernHUDActive(true);	
		}

		// These HUD calls rely on hudManager having been set just above.
		collectedCoin = PrefManager.CurrentCoin();
		hudManager.UpdateCoin (collectedCoin);
		
		collectedScore = PrefManager.CurrentScore();
		hudManager.UpdateScore (collectedScore);
		
		hudManager.UpdateWorld (PrefManager.LevelToWorld(PrefManager.GetCurrentLevel()));
		// Counts the CoinSwing objects present at load and uses that count as the coin total for
		// Modern star ratings.
		maxMissionCoin = FindObjectsOfType<CoinSwing>().Length;
	}
	
	void SetZoomHudActive(bool active)
	{
		if(zoomHUD != null)
			zoomHUD.gameObject.SetActive(active);
		// Only activation reassigns hudManager; deactivating a HUD leaves the last chosen one in
		// place.
		if(active)
			hudManager = zoomHUD;
	}
	
	void SetStandardHUDActive(bool active)
	{
		if(standardHUD != null)
			standardHUD.gameObject.SetActive(active);
		if(active)
			hudManager = standardHUD;
	}
	
	void SetModernHUDActive(bool active)
	{
		if(modernHUD != null)
			modernHUD.gameObject.SetActive(active);
		if(active)
			hudManager = modernHUD;
	}

	void Start()
	{
		Init ();
	}

    public void Init()
    {
		DG.Tweening.DOTween.Init(true, true, DG.Tweening.LogBehaviour.Verbose);
		AdManager.Instance.Init(4, true, true, false);

		// Spawns one of each pooled object far off-screen and despawns it at once, so each pool
		// exists before play needs it.
		Vector3 initPos = new Vector3(-50.0f, 0.0f, 0.0f);

		CoinNumber number = PoolUtil.Spawn<CoinNumber>("CoinNumber", initPos);
		number.SpinUp(0);

		Bonus bonus = PoolUtil.Spawn<Bonus>(Const.MUSHROOM_TAG, initPos);
		BlackBox box = PoolUtil.Spawn<BlackBox>("CoinBox", initPos);
		FireBall ball = PoolUtil.Spawn<FireBall>(Const.FIREBALL_TAG, initPos);
		Bonus _bonus = PoolUtil.Spawn<Bonus>(Const.FLOWER_TAG, initPos);
		BlackBox _box = PoolUtil.Spawn<BlackBox>("FlowerBox", initPos);
		KoopaRoot _koopaRoot = PoolUtil.Spawn<KoopaRoot>(Const.KOOPA_ROOT_TAG, initPos);
		BrickBreaker brickBreaker = PoolUtil.Spawn<BrickBreaker>("BrickBreaker", initPos);
		Coin coin = PoolUtil.Spawn<Coin>(Const.COIN_TAG, initPos);
		Bomb bomb = PoolUtil.Spawn<Bomb>(Const.BOMB_TAG, initPos);
		KoopaNormal _koopaNormal = PoolUtil.Spawn<KoopaNormal>("KoopaNoAutoMove", initPos);
		BlackBox _box2 = PoolUtil.Spawn<BlackBox>("MushRoomBox", initPos);
		ShotItem _shotItem = PoolUtil.Spawn<ShotItem>("ShotItem", initPos);
		Bonus _bonus2 = PoolUtil.Spawn<Bonus>(Const.STAR_TAG, initPos);
		BlackBox _box3 = PoolUtil.Spawn<BlackBox>("StarBox", initPos);

		PoolUtil.Despawn(number.transform);
		PoolUtil.Despawn(bonus.transform);
		PoolUtil.Despawn(box.transform);
		PoolUtil.Despawn(ball.transform);
		PoolUtil.Despawn(_bonus.transform);
		PoolUtil.Despawn(_box.transform);
		PoolUtil.Despawn(_koopaRoot.transform);
		PoolUtil.Despawn(brickBreaker.transform);
		PoolUtil.Despawn(coin.transform);
		PoolUtil.Despawn(bomb.transform);
		PoolUtil.Despawn(_koopaNormal.transform);
		PoolUtil.Despawn(_box2.transform);
		PoolUtil.Despawn(_shotItem.transform);
		PoolUtil.Despawn(_bonus2.transform);
		PoolUtil.Despawn(_box3.transform);

		if(gameMode == GameMode.Modern)
			music = Const.MUSIC_MAIN;
		else
		{
			//Setup music main
			music = "music_main";
			int currentLevel = PrefManager.GetCurrentLevel();
			// Classic levels that are multiples of 4, from 4 up to 32, use the underworld track.
			if(currentLevel == 4 || currentLevel == 8 || currentLevel == 12 || 
			   currentLevel == 16 || currentLevel == 20 || currentLevel == 24 ||
			   currentLevel == 28 || currentLevel == 32)
			{
				music ="underworld";
			}
		}
		
		SoundManager.Instance.playMusic(music);
	}

	/// <summary>
	/// Both adders change the running total and refresh the active HUD; a negative addition lowers
	/// the total.
	/// </summary>
	public void AddScore(int addition)
	{
		collectedScore += addition;
		hudManager.UpdateScore (collectedScore);
	}

	public void AddCoin(int addition)
	{
		collectedCoin += addition;
		hudManager.UpdateCoin (collectedCoin);
	}

	public void GameWin()
	{
        isWin                   = true;
        player.IsWin            = true;

		// On the last level of the current mode, the popup quits the app instead of advancing.
		if (PrefManager.GetCurrentLevel() == (gameMode == GameMode.Classic ? Const.MAX_CLASSIC_LEVEL : Const.MAX_MODERN_LEVEL))
		{
			Utils.ShowPopup("Excellent! You win the game.", (button)=>{
				Application.Quit();
			});
		}
		else
		{
			if (gameMode == GameMode.Modern)
			{
				int starReceived = 1;
				// Stars depend on the share of the level's coins collected: over 80% gives 3, over
				// 70% gives 2, and anything else gives 1. Integer division floors the threshold,
				// so with 50 coins 80 × 50 / 100 = 40, which means 41 coins earn 3 stars and 36
				// earn 2.
				if (collectedCoin > (80*maxMissionCoin)/100)
				{
					starReceived = 3;
				}
				else if (collectedCoin > (70*maxMissionCoin)/100)
				{
					starReceived = 2;
				}

				// Each full 100 coins becomes one life and only the remainder is saved; 235 coins
				// saves 35 and adds 2 lives.
				int coinFrac = collectedCoin/100;
				PrefManager.SaveCurrentCoin(collectedCoin - coinFrac*100);

				// The checkpoint is read before and after saving the next level; a change means a
				// new checkpoint was reached, and it is then stored.
				int oldCheckPoint = PrefManager.GetCheckPoint();
				PrefManager.SaveCurrentLevel(PrefManager.GetCurrentLevel() + 1);
				int newCheckPoint = PrefManager.GetCheckPoint();
				if(oldCheckPoint != newCheckPoint)
				{
					CheckPointArchive(newCheckPoint);
				}

				// Each full 10000 points becomes one life; 23450 points adds 2 lives and saves
				// 3450.
				int scoreFrac = collectedScore/10000;

				PrefManager.SaveCurrentLife(PrefManager.CurrentLife() + scoreFrac + coinFrac);
				PrefManager.SaveCurrentScore(collectedScore - scoreFrac*10000);

				PrefManager.SavePlayerState(player);

				Utils.ShowLevelComplete (starReceived, collectedCoin, collectedScore, coinFrac, scoreFrac);
			}
			else
			{
				int oldCheckPoint = PrefManager.GetCheckPoint();
				PrefManager.SaveCurrentLevel(PrefManager.GetCurrentLevel() + 1);
				int newCheckPoint = PrefManager.GetCheckPoint();
				if(oldCheckPoint != newCheckPoint)
				{
					CheckPointArchive(newCheckPoint);
				}

				// Classic adds 3 lives only when a new checkpoint was reached and keeps coins and
				// score whole.
				PrefManager.SaveCurrentLife(PrefManager.CurrentLife() +(oldCheckPoint != newCheckPoint ? 3 : 0));
				
				PrefManager.SaveCurrentCoin(collectedCoin);
				PrefManager.SaveCurrentScore(collectedScore);

				PrefManager.SavePlayerState(player);

				ElleVia.AdManager.Instance.ShowEndgameAd();

				// Without a network connection the rating prompt is skipped and the info scene
				// loads directly.
				if (!BPNetworkUtils.IsNetworkAvailable)
				{
					LoadInfoScene();
				}
				else
				{
					Utils.ShowRate(()=>
					{
						LoadInfoScene();
					});
				}
			
			}
		}
	}

	public HudManager refHUD()
	{
		return hudManager;
	}

	/// <summary>
	/// Chooses the scene by the saved mode rather than the instance field, so static callers can
	/// use it.
	/// </summary>
	public static void LoadInfoScene()
	{
		if(PrefManager.GetGameMode() == GameMode.Modern)
			Application.LoadLevel("WorldInfoModernScene");
		else
			Application.LoadLevel("WorldInfoScene");
	}
	
	public void CheckPointArchive(int checkPoint)
	{
		PrefManager.SaveCurrentCheckPoint(checkPoint);
	}

	public void GameOver()
	{
		Utils.ShowSaveme((button)=>{
			// Any button other than No asks for a rescue, which needs a network connection;
			// without one, the popup leads to game over.
			if(button != ButtonName.No)
			{
				if(!BPNetworkUtils.IsNetworkAvailable)
				{
					Utils.ShowPopup("Please turn on your Wifi first!", (name)=>{
						ShowGameOver();
					});
				}
				else
				{
					if(button == ButtonName.LoginFB)
					{
						GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("Level{0}LoginClick", PrefManager.GetCurrentLevel()));
						ProccessLoginFacebook();
					}
					else if(button == ButtonName.Invite)
					{
						GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("Level{0}InviteClick", PrefManager.GetCurrentLevel()));
						ProccessInviteFacebook();
					}
					else if(button == ButtonName.WatchVideo)
					{
						GoogleAnalyticManager.Instance.ReportEvent(EventCategory.WatchVideo, string.Format("Level{0}WatchVideoClick", PrefManager.GetCurrentLevel()));

						ProccessWatchRewardVideo();
					}
				}
			}
			else
			{
				ShowGameOver();
			}
		});
	}

	public void ShowGameOver()
	{
		ElleVia.AdManager.Instance.ShowEndgameAd();
		if(gameMode == GameMode.Classic)
			Application.LoadLevel("OverScene");	
		else
			Application.LoadLevel("OverModernScene");
	}

	/// <summary>
	/// Stores the current level under its own key, then writes a fresh-start state. Only a
	/// successful rescue restores the level, coins and score, so a failed or abandoned rescue
	/// leaves the saved game at level 1.
	/// </summary>
	void RememberBeforDieState()
	{
		//Remember level when die
		PrefManager.SetInt(PrefKey.BeforeSaveCurrentLevel, PrefManager.GetCurrentLevel());

		PrefManager.ResetLife();
		PrefManager.SaveCurrentCoin(0);
		PrefManager.SaveCurrentScore(0);
		PrefManager.SaveCurrentLevel(1);
	}

	public void ProccessLoginFacebook()
	{
		RememberBeforDieState();

		// Registered before the login coroutine starts. On success it restores the pre-reset state
		// and reloads; on failure it offers a retry that runs this whole method again, including a
		// new reset.
		BPFacebook.Instance.RegisterLoginEvent((FacebookAction action, TaskState state, string message) => 
        {
        	if(action == FacebookAction.Login && state == TaskState.Success)
			{
				PrefManager.SaveCurrentLife(Const.CHECKPOIN_LIFE);
				PrefManager.SaveCurrentCoin(collectedCoin);
				PrefManager.SaveCurrentScore(collectedScore);
				// Falls back to level 1 if the key was never written.
				PrefManager.SaveCurrentLevel(PrefManager.GetInt(PrefKey.BeforeSaveCurrentLevel, 1));

				ReloadCurrentScence();

				GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("Level{0}LoginSuccess", PrefManager.GetCurrentLevel()));

				// After a successful login an invite is also sent; its outcome is only reported to
				// analytics.
				BPInviteFacebook.Instance.InviteFriend(GameContext.Instance.gameConfig, (action1, state1, message1)=>{
					GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("Level{0}InviteAfterLogin{1}{2}", PrefManager.GetCurrentLevel(), state1.ToString(), message1));
				});
			}
			else
			{
				Utils.ShowPopup("Login fail. Do you want to try again", (button)=>{
					if(button == ButtonName.Yes)
					{
						ProccessLoginFacebook();
					}
					else
						ShowGameOver();
				});
			}		
        });

		StartCoroutine(BPFacebook.Instance.Login()); // login if not
	}

	public void ProccessInviteFacebook()
	{
		RememberBeforDieState();

		BPFacebook.Instance.InviteFriend((action, state, message) =>
        {
			// A cancel always ends in game over, and so does an error from any step other than the
			// invite itself; an invite error offers a retry below.
			if(state == TaskState.Cancel || (state == TaskState.Error && action != FacebookAction.InviteFriend))
			{
				ShowGameOver();
				return;
			}

			if(action == FacebookAction.InviteFriend)
			{
				if(state == TaskState.Success)
				{
					PrefManager.SaveCurrentLife(Const.CHECKPOIN_LIFE);
					PrefManager.SaveCurrentCoin(collectedCoin);
					PrefManager.SaveCurrentScore(collectedScore);
					PrefManager.SaveCurrentLevel(PrefManager.GetInt(PrefKey.BeforeSaveCurrentLevel, 1));

					ReloadCurrentScence();

					GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("Level{0}InviteSuccess", PrefManager.GetCurrentLevel()));
				}
				else if(state == TaskState.Error)
				{
					Utils.ShowPopup("Error. Do you want to try again", (button)=>{
						if(button == ButtonName.Yes)
						{
							ProccessInviteFacebook();
						}
						else
							ShowGameOver();
					});
				}
				else
				{
					ShowGameOver();
				}
			}
		});
	}

	public void OnWatchVideoHandle()
	{
		
	}

	public static void ReloadCurrentScence()
	{
		PrefManager.SaveCurrentLevel(PrefManager.GetCurrentLevel());
		
		// Reads the static field, so a GameManager must already have been found through Instance.
		if(instance.gameMode == GameMode.Classic)
			Application.LoadLevel("WorldInfoScene");
		else
			Application.LoadLevel("WorldInfoModernScene");
	}

	public void ProccessWatchRewardVideo()
	{
		RememberBeforDieState();

		// Only USER_WATCH_SUCCESS restores the saved progress; every other result shows a message
		// and then loads the game-over scene.
		VideoAdManager.Instance.ShowVideo((adNetwork, result)=>{
			if(result == UserVideoAction.USER_WATCH_SUCCESS)
			{
				PrefManager.SaveCurrentLife(Const.CHECKPOIN_LIFE);
				PrefManager.SaveCurrentCoin(collectedCoin);
				PrefManager.SaveCurrentScore(collectedScore);
				PrefManager.SaveCurrentLevel(PrefManager.GetInt(PrefKey.BeforeSaveCurrentLevel, 1));

				ReloadCurrentScence();

				GoogleAnalyticManager.Instance.ReportEvent(EventCategory.WatchVideo, string.Format("Level{0}WatchVideoSuccess{1}", PrefManager.GetCurrentLevel(), adNetwork.ToString()));
			}
			else if(result == UserVideoAction.VIDEO_UNAVAILABLE)
			{
				Utils.ShowPopup("Sorry, Video unavailable at the moment. Please try later!", (button)=>{
					ShowGameOver();
				});
			}
			else if(result == UserVideoAction.USER_SKIP)
			{
				Utils.ShowPopup("Sorry, Please don't skip video to complete saving player!", (button)=>{
					ShowGameOver();
				});
			}
			else
			{
				Utils.ShowPopup("Video unavailable. Please try later!", (button)=>{
					ShowGameOver();
				});
			}
		}, true);
	}
	
	public void GameRestart()
	{
		isWin = false;
		// Invoke finds ReloadScene by name after 1.5 s, so renaming that method breaks the
		// restart.
		Invoke ("ReloadScene", 1.5f);
	}

	public void ReloadScene()
	{
		ElleVia.AdManager.Instance.ShowEndgameAd();
		if(gameMode == GameMode.Classic)
		{
			//Remember level when player die at check point
			PrefManager.SaveCurrentLevel(PrefManager.GetCurrentLevel());

			Application.LoadLevel("WorldInfoScene");
		}
		else
		{
			//Remember level when player die at check point
			PrefManager.SaveCurrentLevel(PrefManager.GetCurrentLevel());

			Application.LoadLevel("WorldInfoModernScene");

			// In Modern mode coins and score carry into the retried level. These saves still run
			// because LoadLevel takes effect later in the frame.
			PrefManager.SaveCurrentCoin(collectedCoin);
			PrefManager.SaveCurrentScore(collectedScore);
		}
	}
	
	/// <summary>
	/// Sets a new game for the saved mode: starting lives, no coins or score, checkpoint 1 and
	/// level 1.
	/// </summary>
	public static void ResetAllGame()
	{
		GameMode mode = PrefManager.GetGameMode();
		PrefManager.SaveCurrentLife((mode == GameMode.Classic) ? Const.CLASSIC_INIT_LIFE: Const.MODERN_INIT_LIFE);
		PrefManager.SaveCurrentCoin(0);
		PrefManager.SaveCurrentScore(0);
		PrefManager.SaveCurrentCheckPoint(1);
		PrefManager.SaveCurrentLevel(1);
	}
	
	/// <summary>
	/// Like ResetAllGame, but keeps the saved checkpoint and restarts from that checkpoint's first
	/// level.
	/// </summary>
	public static void ResetAllGameByCheckPoint()
	{
		GameMode mode = PrefManager.GetGameMode();
		PrefManager.SaveCurrentLife((mode == GameMode.Classic) ? Const.CLASSIC_INIT_LIFE: Const.MODERN_INIT_LIFE);
		PrefManager.SaveCurrentCoin(0);
		PrefManager.SaveCurrentScore(0);
		PrefManager.SaveCurrentCheckPoint(PrefManager.GetCurrentCheckPoint());
		PrefManager.SaveCurrentLevel(PrefManager.FirstCheckPointLevel());
	}

	public Player Player
	{
		get { return player; }
	}

	public Transform PlayerTrans
	{
		get { return playerTrans; }
	}

	public bool IsWin
	{
		get { return isWin; }
	}

	public PipeMovement PlayerTween
	{
		get { return pipeMovement; }
	}

	/// <summary>
	/// Returns the same HUD as refHUD.
	/// </summary>
	public HudManager Cmd
	{
		get { return hudManager; }
	}
}

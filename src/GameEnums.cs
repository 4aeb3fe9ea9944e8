public enum GameMode
{
	Classic = 0,
	Modern = 1
}

public enum PrefKey
{
	GameMode,
	CurrentShot,
	BeforeSaveCurrentLevel,
	ResetGame,
	DoubleJumpEnable,
	RateNeverShow,
	RateClicked,
	RateLastShow,
	RateFirstCheck,
	RateFistLaunch
}

public enum BodyState
{
	SMALL,
	LARGE
}

public enum CharacterState
{
	IDLE,
	RUNNING,
	JUMPING,
	SHITDOWN,
	CLIMBING
}

public enum MoveState
{
	STOP = 0,
	MOVING_LEFT,
	MOVING_RIGHT,
	FALLING,
	UPPING
}

public enum IEntry
{
	Horiziontal,
	Vertical
}

/// <summary>
/// Which mode a new game or a continued one starts in (HomeManager.SelectModeToLoad).
/// </summary>
public enum BuildMode
{
	AutoDependOnVersionTime,
	Modern,
	// The player picks the mode in ModeScene.
	SelectMode
}

public enum ButtonName
{
	Yes,
	No,
	LoginFB,
	Invite,
	WatchVideo,
	RateNow,
	RateLater
}

public enum EventCategory
{
	Facebook,
	WatchVideo,
	GooglePlus,
	Tweeter,
	ExitAd,
	MoreAd,
	FloatAd
}

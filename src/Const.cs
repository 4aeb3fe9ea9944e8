/// <summary>
/// Holds shared game constants: starting and bonus lives, the last level of each mode, a
/// screen-size threshold, scene names, and the tag, layer and sound names that other code passes
/// around as strings. Tag and layer values must match the names defined in the Unity project for
/// lookups by name to find anything.
/// </summary>
public class Const
{
	public const int MIN_TO_RATE_LEVEL = 1; 
	
	public const string PACKAGE_NAME = "com.elberex.masrio";
	/// <summary>
	/// Starting lives per mode; ResetAllGame and ResetAllGameByCheckPoint choose one of the two by
	/// the saved mode.
	/// </summary>
	public const int CLASSIC_INIT_LIFE = 3;
	public const int MODERN_INIT_LIFE = 6;
	/// <summary>
	/// Lives set after a successful rescue through login, invite or reward video.
	/// </summary>
	public const int CHECKPOIN_LIFE = 2;
	public const int BONUS_LIFE = 2;
	public const int MAX_SHOT = 100;
	/// <summary>
	/// GameWin compares the current level with these to detect the last level of each mode.
	/// </summary>
	public const int MAX_MODERN_LEVEL = 11;
	public const int MAX_CLASSIC_LEVEL = 32;
	
	/// <summary>
	/// Screen diagonal in inches; GameContext marks a device as large-screen only above this value.
	/// </summary>
	public const float ZOOM_PHONE_MAX_SIZE = 4.5f;
	
	public const string PUBLISHER_NAME = "ELROVEX";
	public const string SIGNATURE_HASHCODE = "B08E3207";
	
	public const string SCENE_LEVEL = "Level";
	public const string SCENE_HOME = "HomeScene";
	
	public const string LAYER_DEFAULT = "Default";
	//Tag
	public const string PLAYER_TAG = "Player";
	public const string GOOMBA_TAG = "Goomba";
	public const string KOOPA_ROOT_TAG = "KoopaRoot";
	public const string KOOPA_NORMAL_TAG = "KoopaNormal";
	public const string BACKGROUND_TAG = "Background";
	public const string ONEWAY_BACKGROUND_TAG = "OneWayPlatform";
	public const string ENEMY_TAG = "Enemy";
	public const string BOUNDARY_TAG = "Boundary";
	public const string FIREBALL_TAG = "FireBall";
	public const string MUSHROOM_TAG = "MushRoom";
	public const string STAR_TAG = "StarBonus";
	public const string FLOWER_TAG = "FlowerBonus";
	public const string COIN_TAG = "Coin";
	public const string BRICK_TAG = "Brick";
	public const string BLACKBOX_TAG = "BlackBox";
	public const string PIPE_TAG = "Pipe";
	public const string ENTRYPIPE_TAG = "EntryPipe";
	public const string BOMB_TAG = "Bomb";
	public const string FIREPIPE_TAG = "FirePipe";
	public const string FLYKOOPA_TAG = "FlyKoopa";
	public const string WHEEL_TAG = "Wheel";
	public const string SHOT_TAG = "Shot";
	public const string SPIKE_TAG = "Spike";


	//Layer
	public const string UI_LAYER = "UI";
	public const string BACKGROUND_LAYER = "Background";
	public const string ONEWAY_BACKGROUND_LAYER = "OneWayBackground";
	public const string BONUS_LAYER = "Bonus";
	public const string PLAYER_LAYER = "Player";
	public const string SHOT_LAYER = "Shot";
	public const string ENEMY_LAYER = "Enemy";
	public const string KOOPAROOT_LAYER = "KoopaRoot";
	public const string COIN_LAYER = "Coin";
	public const string FLAG_LAYER = "Flag";
	public const string POPUP_LAYER = "Popup";
	//SFX
	public const string SFX_CLICK = "click";
	/// <summary>
	/// Music key for Modern mode; Classic picks its own keys in GameManager.Init.
	/// </summary>
	public const string MUSIC_MAIN = "music_normal";
}

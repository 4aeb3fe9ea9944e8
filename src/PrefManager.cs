/*
 * Wraps PlayerPrefs with static getters and setters that use the PrefKey name, or a fixed prefix,
 * as the storage key. Most progress values (life, coin, score, level, checkpoint, high score)
 * append the current game mode's name to their key. This keeps Classic and Modern progress
 * separate, and the stored mode decides which set every later call reads or writes. The level
 * helpers group Classic levels into worlds of four and Modern levels into checkpoints of three.
 */
using System;
using UnityEngine;

public class PrefManager : MonoBehaviour {

	public static void SetString(PrefKey key, string value) {
		PlayerPrefs.SetString(key.ToString(), value);
	}
	
	public static string GetString(PrefKey key, string defaulValue) {
		return PlayerPrefs.GetString(key.ToString(), defaulValue);
	}
	
	public static void SetInt(PrefKey key, int value) {
		PlayerPrefs.SetInt(key.ToString(), value);
	}
	
	public static int GetInt(PrefKey key, int defaulValue) {
		return PlayerPrefs.GetInt(key.ToString(), defaulValue);
	}
	
	/// <summary>
	/// A bool is stored as the int 1 or 0.
	/// </summary>
	public static void SetBool(PrefKey key, bool value) {
		PlayerPrefs.SetInt(key.ToString(), value? 1: 0);
	}
	
	/// <summary>
	/// Any stored value other than 1 reads as false.
	/// </summary>
	public static bool GetBool(PrefKey key, bool defaulValue) {
		return PlayerPrefs.GetInt(key.ToString(), defaulValue? 1: 0) == 1 ? true: false ;
	}
	
	public static void SetFloat(PrefKey key, float value) {
		PlayerPrefs.SetFloat(key.ToString(), value);
	}
	
	public static float GetFloat(PrefKey key, float defaulValue) {
		return PlayerPrefs.GetFloat(key.ToString(), defaulValue);
	}
	
	public static DateTime GetDate(PrefKey key) {
		var baseKey = key.ToString();
		
		return new DateTime(PlayerPrefs.GetInt(baseKey + "sYear", 1970),
		                    PlayerPrefs.GetInt(baseKey + "sMonth", 1),
							PlayerPrefs.GetInt(baseKey + "sDate", 1),
							PlayerPrefs.GetInt(baseKey + "sHour", 0),
		                    PlayerPrefs.GetInt(baseKey + "sMinute", 0),
		                    PlayerPrefs.GetInt(baseKey + "sSeconde", 0),
		                    DateTimeKind.Utc
		                    );
	}
	
	/// <summary>
	/// The parts are stored exactly as given, and GetDate later labels them Utc whatever the Kind
	/// of the input was.
	/// </summary>
	public static void SetDate(PrefKey key, DateTime utcDate) {
		var baseKey = key.ToString();
		
		PlayerPrefs.SetInt(baseKey + "sYear", utcDate.Year);
		PlayerPrefs.SetInt(baseKey + "sMonth", utcDate.Month);
		PlayerPrefs.SetInt(baseKey + "sDate", utcDate.Day );
		PlayerPrefs.SetInt(baseKey + "sHour", utcDate.Hour);
		PlayerPrefs.SetInt(baseKey + "sMinute", utcDate.Minute);
		PlayerPrefs.SetInt(baseKey + "sSeconde", utcDate.Second);
	}
	
	public static void SavePlayerState(Player player) {
		var mode = GetGameMode();
		
		PlayerPrefs.SetInt("body" + mode, player.bodyState == BodyState.LARGE ? 1: 0 );
		PlayerPrefs.SetInt("flower" + mode, player.IsFlowerBonus? 1: 0);
		SetInt(PrefKey.CurrentShot, player.maxShotCount);
	}
	
	/// <summary>
	/// No default is passed, so a missing key reads as 0 and gives false; IsLargeBody works the
	/// same way.
	/// </summary>
	public static bool IsFlowerBonus() {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("flower" + mode) == 1? true: false;
	}
	
	public static bool IsLargeBody() {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("body" + mode) == 1? true: false;
	}
	
	public static GameMode GetGameMode() {
		// Defaults to true, so Modern is the mode until one is saved.
		return GetBool(PrefKey.GameMode, true)? GameMode.Modern: GameMode.Classic;
	}
	
	public static void SetGameMode(GameMode mode) {
		SetBool(PrefKey.GameMode, mode == GameMode.Modern? true: false);
	}
	
	public static int CurrentLife() {
		var mode = GetGameMode();
		// With no saved value, life starts at the current mode's initial count.
		var val = mode == GameMode.Classic? Const.CLASSIC_INIT_LIFE: Const.MODERN_INIT_LIFE;
		return PlayerPrefs.GetInt("currentLife"+mode,  val);
	}
	
	public static void SaveCurrentLife(int life) {
		var mode = GetGameMode();
		PlayerPrefs.SetInt("currentLife" + mode, life);
	}
	
	public static int CurrentCoin() {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("currentCoin"+mode,  0);
	}
	
	public static void SaveCurrentCoin(int coin) {
		var mode = GetGameMode();
		PlayerPrefs.SetInt("currentCoin" + mode, coin);
	}
	
	public static int CurrentScore() {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("currentScore"+mode,  0);
	}
	
	public static void SaveCurrentScore(int score) {
		var mode = GetGameMode();
		PlayerPrefs.SetInt("currentScore" + mode, score);
	}
	
	public static void ResetLife() {
		var mode = GetGameMode();
		if(mode == GameMode.Classic)
			SaveCurrentLife(Const.CLASSIC_INIT_LIFE);
		else
			SaveCurrentLife(Const.MODERN_INIT_LIFE);
	}
	
	public static int GetCurrentLevel() {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("currentlevel" + mode, 1);
	}
	
	/// <summary>
	/// Levels 4, 8, 12 and so on count as a cleared world, whatever the mode.
	/// </summary>
	public static bool WorldClear() {
		var level = GetCurrentLevel();
		
		if(level %4 == 0)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Classic level 5 gives (5-1)/4+1 = 2; Modern level 7 gives (7-1)/3+1 = 3.
	/// </summary>
	public static int GetCheckPoint() {
		var mode = GetGameMode();
		if(mode == GameMode.Classic) {
			var level = GetCurrentLevel();

			return (level -1)/4 + 1;
		}
		
		var current = GetCurrentLevel();
		return ((current - 1)/3 + 1);
	}
	
	/// <summary>
	/// Reverses GetCheckPoint: Classic checkpoint 2 gives level 5, and Modern checkpoint 3 gives
	/// level 7.
	/// </summary>
	public static int FirstCheckPointLevel() {
		var checkpoint = GetCheckPoint();
		var mode = GetGameMode();
		
		if(mode == GameMode.Classic) {
			return (checkpoint- 1) * 4 +1;
		}
		
		return (checkpoint- 1) * 3 +1;
	}
	
	/// <summary>
	/// Classic level 6 gives world (5/4)+1 = 2 and stage (5%4)+1 = 2, so "2x2"; Modern level 6
	/// gives "J x 6".
	/// </summary>
	public static string LevelToWorld(int levelInt) {
		var mode = GetGameMode();
		
		if(mode == GameMode.Classic) {
			var levelFactor = 4;
			int w = (levelInt -1)/levelFactor +1;
			int l = (levelInt -1)%levelFactor +1;
			
			return w + "x" + l;
		}
		
		return "J x " + levelInt;
	}
	
	/// <summary>
	/// Uses the same world/stage split as LevelToWorld, so Classic level 6 gives "Level_2.2" and
	/// Modern level 6 gives "Level6".
	/// </summary>
	public static string LevelToSceneName(int levelInt) {
		var mode = GetGameMode();
		if(mode == GameMode.Classic) {
			var levelFactor = 4;
			int w = (levelInt -1)/levelFactor +1;
			int l = (levelInt -1)%levelFactor +1;
			
			return "Level_" + w + "." + l;
		}
		
		return "Level" + levelInt;
	}
	
	public static void SaveCurrentLevel(int level) {
		var mode = GetGameMode();
		PlayerPrefs.SetInt("currentlevel" + mode, level);
	}
	
	public static int GetCurrentCheckPoint() {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("currentCheckpoint" + mode, 1);
	}
	
	public static void SaveCurrentCheckPoint(int level) {
		var mode = GetGameMode();
		PlayerPrefs.SetInt("currentCheckpoint" + mode, level);
	}
	
	/// <summary>
	/// Keeps the higher of the stored and new score. The key joins mode and level, such as
	/// "highscore" + "Classic" + "3".
	/// </summary>
	public static void SaveLevelHighScore(int score, int level) {
		var mode = GetGameMode();
		var last = PlayerPrefs.GetInt("highscore" + mode + level, 0);
		if(last < score) 
			last = score;
		
		PlayerPrefs.SetInt("highscore" + mode + level, last);
	}
	
	public static int GetLevelHighScore(int level) {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("highscore" + mode + level, 0);
	}
	
	public static void SaveScore(int score) {
		var mode = GetGameMode();
		PlayerPrefs.SetInt("score" + mode, score);
	}
	
	public static int GetScore() {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("score" + mode, 0);
	}
	
	public static void SaveLife(int level, int life) {
		var mode = GetGameMode();
		PlayerPrefs.SetInt("life" + mode + level, life);
	}
	
	/// <summary>
	/// With no saved value, each level reports 6 lives.
	/// </summary>
	public static int GetLife(int level) {
		var mode = GetGameMode();
		return PlayerPrefs.GetInt("life" + mode + level, 6);
	}
}

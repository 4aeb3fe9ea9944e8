/*
 * Level-complete popup. After the show tweens finish, it reveals the earned stars one by one, then
 * the coin and score reward labels and the level number, and asks for an end-game ad. Each button
 * hides the popup and moves on to the info scene, some after a rate prompt, the store page or a
 * Facebook share.
 */
using ElleVia;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelComplete : BaseUIManager
{
	public UILabel scoreLabel;

	public UILabel coinReward;

	public UILabel level;

	public UITweener[] stars;

	public void ShowStars(int numberStar, int numberCoin, int score, int moreLifeByCoin, int moreLifeByScore)
	{
		// The star animation is passed as the finish callback, so it starts only after the popup's
		// own tweens end.
		this.Show(delegate
		{
			base.StartCoroutine(this.AnimateShow(numberStar, numberCoin, score, moreLifeByCoin, moreLifeByScore));
		});
	}

	private IEnumerator AnimateShow(int numberStar, int numberCoin, int score, int moreLifeByCoin, int moreLifeByScore)
	{
		// With 3 stars, they appear at 0, 0.6 and 1.2 s with sounds star_1 to star_3, and the
		// labels appear at 1.8 s. numberStar must not exceed stars.Length.
		int index = 0;
		while (index < numberStar)
		{
			if (index != 0)
			{
				yield return new WaitForSeconds(0.6f);
			}
			this.stars[index].gameObject.SetActive(true);
			this.stars[index].PlayForward();
			index++;
			SoundManager.Instance.playSfx("star_" + index);
		}
		yield return new WaitForSeconds(0.6f);
		this.coinReward.gameObject.SetActive(true);
		this.coinReward.text = numberCoin.ToString() + " coins : " + moreLifeByCoin + " lifes";
		this.scoreLabel.gameObject.SetActive(true);
		this.scoreLabel.text = score.ToString() + " score : " + moreLifeByScore + " lifes";
		this.level.text = "Level " + PrefManager.GetCurrentLevel().ToString();
		this.ShowAdmob();
		yield break;
	}

	public void ShowAdmob()
	{
		AdManager.Instance.ShowEndgameAd();
	}

	public void OnFacebookClick()
	{
		SoundManager.Instance.playSfx("click");
		BPFacebook.Instance.PostScreenShot("King of platform game (Old School game with new experience) Download for FREE https://play.google.com/store/apps/details?id=com.elberex.masrio", delegate(FacebookAction action, TaskState state, string message)
		{
			// A failed screenshot post leaves the popup open. Any action other than PostScreenShot
			// hides the popup and loads the next level.
			if (action == FacebookAction.PostScreenShot)
			{
				if (state == TaskState.Success)
				{
					GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ShareSuccessAt: " + PrefManager.GetCurrentLevel());
					Utils.ShowPopup("Share facebook success", delegate(ButtonName button)
					{
						this.Hide(new Action(this.LoadNextLevel));
					});
				}
			}
			else
			{
				this.Hide(new Action(this.LoadNextLevel));
			}
		});
	}

	public void OnContinousClick()
	{
		SoundManager.Instance.playSfx("click");
		this.Hide(delegate
		{
			// The rate prompt is offered only when the network is available.
			if (!BPNetworkUtils.IsNetworkAvailable)
			{
				this.LoadNextLevel();
			}
			else
			{
				Utils.ShowRate(delegate
				{
					this.LoadNextLevel();
				});
			}
		});
	}

	private void Start()
	{
		SoundManager.Instance.stopMusic();
		SoundManager.Instance.playSfx("music_level_complete");
	}

	public void OnRateClick()
	{
		SoundManager.Instance.playSfx("click");
		this.Hide(delegate
		{
			Application.OpenURL("market://details?id=com.elberex.masrio");
			this.LoadNextLevel();
		});
	}

	private void LoadNextLevel()
	{
		GameManager.LoadInfoScene();
	}
}

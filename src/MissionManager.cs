/*
 * Mission popup that shows a fixed hint and the coin target; agreeing hides it without a finish
 * callback.
 */
using UnityEngine;

public class MissionManager : BaseUIManager
{
	public UILabel coinReward;

	public UILabel content;

	public void ShowMission(int coinMustCollect)
	{
		this.content.text = "Try to kill enemy, collect potential coin and score. You will get more life";
		this.coinReward.text = coinMustCollect.ToString();
		this.Show(null);
	}

	public void OnAgreeClick()
	{
		this.Hide(null);
	}
}

using UnityEngine;

/// <summary>
/// Asks a player who gave fewer than four stars to write to the publisher.
/// </summary>
public class SendMailPopup : BaseUIManager
{
	public string mailAddress;

	private int stars;

	public void ShowPopup(int stars)
	{
		this.stars = stars;
		Show(null);
	}

	public void OnSendClick()
	{
		SoundManager.Instance.playSfx("click");
		Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}%20stars", mailAddress, Const.PACKAGE_NAME, stars));
		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.Yes);});
	}

	public void OnCancelClick()
	{
		SoundManager.Instance.playSfx("click");
		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.No);});
	}
}

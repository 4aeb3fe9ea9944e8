/*
 * Shows a yes/no popup with the given text. Each button plays a click and, once hiding finishes,
 * dispatches which button was pressed.
 */
using UnityEngine;

public class PopupManager : BaseUIManager 
{
	public UILabel content;

	public void ShowPopup(string content)
	{
		this.content.text = content;
		Show(null);
	}

	public void OnYesClick()
	{
		SoundManager.Instance.playSfx("click");
		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.Yes);});
	}

	public void OnNoClick()
	{
		SoundManager.Instance.playSfx("click");
		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.No);});
	}
}

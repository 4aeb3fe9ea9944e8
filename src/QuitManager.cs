/// <summary>
/// Quit confirmation popup. Each button plays a click, hides the popup, then dispatches Yes or No.
/// </summary>
public class QuitManager : BaseUIManager
{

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

/*
 * Popup offering login, invite, watch-video or no. Each handler hides the popup and, once hiding
 * finishes, dispatches the matching ButtonName to the listener registered through the base
 * manager.
 */
using UnityEngine;

public class SaveManager6 : BaseUIManager 
{
	public UILabel content;
	public GameObject loginButton;
	public GameObject inviteButton;
   
   private void Start()
   {
   }

   public void OnLoginClick()
   {
   		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.LoginFB);});
   }

   public void OnInviteClick()
   {
   		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.Invite);});
   }
   
   public void OnNoClick()
   {
   		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.No);});
   }

   public void OnWatchVideoClick()
   {
   		Hide(delegate{DispatchTweenForButtonFinishEvent(ButtonName.WatchVideo);});
   }
}

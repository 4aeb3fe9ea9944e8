/*
 * Clicks alternate between asking the manager to activate and deactivate at this star's index;
 * SetState picks its sprite.
 */
using UnityEngine;

public class RateStar : MonoBehaviour {

	public UISprite sprite;
	public StarManager manager;
	public int index;

	/// <summary>
	/// Starts true, so the first click activates.
	/// </summary>
	private bool isActive = true;

	public void OnClick() {
		if(isActive) {
			manager.OnHoverActive(index);
		} else {
			manager.OnHoverDeactive(index);
		}
		
		isActive = !isActive;
	}
	
	public void SetState(bool active) {
		sprite.spriteName = active ? "star": "star_hold";
	}
}

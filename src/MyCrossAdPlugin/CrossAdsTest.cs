/*
 * Demo driver for the cross-ad manager. It wipes PlayerPrefs, and when the network is available it
 * loads the game config, passes the cross-ad section to the manager, shows the float and more ads,
 * and opens update popups. Escape opens the quit flow.
 */
using UnityEngine;
using MyCrossAdPlugin;

namespace MyCrossAdPlugin
{
	public class CrossAdsTest : MonoBehaviour
	{

		void Start ()
		{	
			//delete saved prefs for debug
			PlayerPrefs.DeleteAll ();

			//Setup Cross Ad
			if (BPNetworkUtils.IsNetworkAvailable) {
				// Before parsing, floatAds is null, so this call returns without effect. The call
				// after ParseAdsType is the one that shows the icon.
				CrossAdsManager.Instance.ShowFloatAds (FloatAdPos.TOP_RIGHT);
				GameConfigLoader.Instance.LoadConfig (config => {				
					CrossAdsManager.Instance.ParseAdsType (config != null ? config.CrossAdConfig : null);
					CrossAdsManager.Instance.ShowFloatAds (FloatAdPos.TOP_RIGHT);
					CrossAdsManager.Instance.ShowMoreAds (null); 

					//Config popup info
					if (config != null) {
						if (!string.IsNullOrEmpty (config.UpdateUrl)) {
							CrossAdsManager.Instance.ShowUpdate (config.UpdateMsg, config.UpdateUrl);
						} else if (!string.IsNullOrEmpty (config.Message)) {
							CrossAdsManager.Instance.ShowUpdate (config.Message);
						}

						// A version mismatch can open the update popup a second time and replace
						// the URL set above.
						if (!string.IsNullOrEmpty (config.GameVersion) && config.GameVersion != GameConfigLoader.GAME_VERSION) {
							CrossAdsManager.Instance.ShowUpdate (config.UpdateMsg, "market://details?id=" + GameConfigLoader.PACKAGE_NAME);
						}
					}
				});

			} 
		}

		void Update ()
		{

			if (Input.GetKeyDown (KeyCode.Escape)) {
				CrossAdsManager.Instance.ShowQuitGame ();
			}
		}

	}
}

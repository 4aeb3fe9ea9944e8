/*
 * Drives cross-promotion UI: a floating icon that rotates through ads, a scrollable list of more
 * ads, an exit-ad popup shown on quit, and update popups. ParseAdsType splits the config's ad list
 * into three arrays by their flags. Until it has run, those arrays are null and the Show methods
 * fall back or do nothing. isPopupShowed keeps only one quit or more-ads popup open at a time, and
 * the button handlers clear it. Ad images are downloaded through BPNetworkUtils.DownloadImage, and
 * shows and clicks are reported to GoogleAnalyticManager.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace MyCrossAdPlugin
{
	public class CrossAdsManager : MonoBehaviour
	{

		static CrossAdsManager mInstance = null;
	
		/// <summary>
		/// Uses a manager already in the scene if there is one. Otherwise it loads one from the
		/// "CrossAdsManager" resource, and only that loaded copy is kept across scene loads.
		/// </summary>
		public static CrossAdsManager Instance {
			get {
				if (mInstance == null) {
					mInstance = FindObjectOfType (typeof(CrossAdsManager)) as CrossAdsManager;
					if (mInstance == null) {
						mInstance = BPUtils.FindOrLoadResource<CrossAdsManager> ("CrossAdsManager");
						DontDestroyOnLoad (mInstance.gameObject);
					}
				}
				return mInstance;
			}
		}

		public UIGrid crossAdsGrid;
		public CrossAdsItem crossAdsItemPrefab;
		public UITexture adsIcon;
		public GameObject adsScroolView;
		public GameObject floatAd;
		public GameObject moreAd;
		public GameObject exitAd;
		public UITexture exitAdImg;
		public GameObject playExitAdButton;
		public GameObject quitPopup;
		public GameObject transparent;
		public GameObject LoadingInfo;

		public GameObject updatePopup;
		public GameObject updatePopupYes;
		public GameObject updatePopupNo;
		public GameObject updatePopupOk;
		public UILabel updateMsg;


		private AdsItem[] floatAds;
		private AdsItem[] exitAds;
		private AdsItem[] moreAds;
		public FloatAdPostion floatAdPos;

		private string adsUrl;
		private int floatAdIndex;
		private int exitAdIndex;
		private bool enableFloatAd = false;
		private bool enableExitAd = false;
		private bool enableMoreAd = false;

		private float changeAdsDuration = 0;
		private bool isParsed = false;
		private bool isPopupShowed = false;
		private bool isFloatAdShowed = false;
		private TweenCallback moreAdExitCallback = null;
		private string updateUrl;

		/// <summary>
		/// Uses two passes, first counting and then filling, so each array has exactly the right
		/// length. An ad with several flags goes into each matching array. For example, A (float,
		/// more) and B (exit) give floatAds [A], moreAds [A] and exitAds [B]. A null config returns
		/// before isParsed or any array changes.
		/// </summary>
		public void ParseAdsType (CrossAdsConfig config)
		{
			if (config == null) {
				return;
			}
			isParsed = true;

			enableFloatAd = config.EnableFloatAd;
			enableExitAd = config.EnableExitAd;
			enableMoreAd = config.EnableMoreAd;
			changeAdsDuration = config.ChangeAdsDuration;

			AdsItem[] allAds = config.AdsList;

			int numFloatAds = 0;
			int numMoreAds = 0;
			int numExitAds = 0;

			for (int i = 0; i < allAds.Length; i++) {
				if (allAds [i].IncludeFloatAd) {
					numFloatAds++;
				}
				if (allAds [i].IncludeMoreAd) {
					numMoreAds++;
				}
				if (allAds [i].IncludeExitAd) {
					numExitAds++;
				}
			}

			floatAds = new AdsItem[numFloatAds];
			moreAds = new AdsItem[numMoreAds];
			exitAds = new AdsItem[numExitAds];

			int floatAdCounter = 0;
			int moreAdCounter = 0;
			int exitAdCounter = 0;
			for (int i = 0; i < allAds.Length; i++) {
				if (allAds [i].IncludeFloatAd) {
					floatAds [floatAdCounter] = allAds [i];
					floatAdCounter++;
				}
				if (allAds [i].IncludeMoreAd) {
					moreAds [moreAdCounter] = allAds [i];
					moreAdCounter++;
				}

				if (allAds [i].IncludeExitAd) {
					exitAds [exitAdCounter] = allAds [i];
					exitAdCounter++;
				}
			}
		}

		public void ShowQuitGame ()
		{
			if (isPopupShowed) {
				return;
			}
			// The flag is set even when the plain quit popup is shown. OnQuitNoClick clears it.
			isPopupShowed = true;

			if (enableExitAd && exitAds != null && exitAds.Length > 0 && BPNetworkUtils.IsNetworkAvailable) {
				if (!isParsed) {
					BPDebug.LogMessage ("Warning !!! Call ParseAdsType before call this!");
				}
				GoogleAnalyticManager.Instance.ReportEvent (EventCategory.ExitAd, "Show");
				LoadAd (false, false, true);

			} else {
				quitPopup.SetActive (true);
				transparent.SetActive (true);
			}
		}

		public void ShowMoreAds (TweenCallback callback)
		{
			// When the list can't be shown, the callback runs at once. Otherwise it is kept and
			// run by OnMoreAdExit.
			if (enableMoreAd && BPNetworkUtils.IsNetworkAvailable && !isPopupShowed && moreAds != null && moreAds.Length > 0) {
				if (!isParsed) {
					BPDebug.LogMessage ("Warning !!! Call ParseAdsType before call this!");
				}
				moreAdExitCallback = callback;
				isPopupShowed = true;
				LoadAd (false, true, false);
			} else {
				if (callback != null) {
					callback ();
				}
			}
		}

		public void HideFloatAd ()
		{
			// Stops the repeating rotation by method name, so the string must match
			// SequenceShowFloatAds.
			CancelInvoke ("SequenceShowFloatAds");
			floatAd.SetActive (false);
			isFloatAdShowed = false;
		}

		public void ShowFloatAds (FloatAdPos atPos)
		{
			// isFloatAdShowed stops a second InvokeRepeating from stacking on the first. With no
			// network, the flag stays false, so a later call can try again.
			if (isFloatAdShowed || !enableFloatAd || floatAds == null || floatAds.Length == 0) {
				return;
			}
			if (BPNetworkUtils.IsNetworkAvailable) {
				isFloatAdShowed = true;
				if (!isParsed) {
					BPDebug.LogMessage ("Warning !!! Call ParseAdsType before call this!");
				}
				floatAdPos.SetFloadAdPos (atPos);
				LoadAd (true, false, false);
			}
		}

		private UITexture CloneTexture (Texture2D inTex)
		{
			Texture2D originalTex = inTex;
			Texture2D newTex = new Texture2D (originalTex.width, originalTex.height);
			Color[] pixels = originalTex.GetPixels (0, 0, originalTex.width, originalTex.height);
			newTex.SetPixels (pixels);
			newTex.Apply ();

			return new UITexture () { mainTexture = newTex };
		}

		/// <summary>
		/// Loads the ad content. 
		/// </summary>
		/// <param name="showFloatAdsIcon">Show float ads icon.</param>
		/// <param name="showAdsList">Show ads list.</param>
		/// <param name="showExitAd">Show exit ad.</param>
		private void LoadAd (bool showFloatAdsIcon, bool showAdsList, bool showExitAd)
		{
			// Within this class, only the completed exit-ad download hides the loading indicator
			// again.
			LoadingInfo.SetActive (true);

			if (showFloatAdsIcon && floatAds != null && floatAds.Length > 0) {
				InvokeRepeating ("SequenceShowFloatAds", 0, changeAdsDuration);
			}
			if (showAdsList && moreAds != null && moreAds.Length > 0) {
				adsScroolView.SetActive (true);
				moreAd.SetActive (true);
				ShowCrossAdsList ();
				transparent.SetActive (true);
				GoogleAnalyticManager.Instance.ReportEvent (EventCategory.MoreAd, "Show");
			} 

			if (showExitAd && exitAds != null && exitAds.Length > 0) {
				exitAd.SetActive (true);
				exitAdImg.gameObject.SetActive (false);	
				transparent.SetActive (true);
				// The index advances before use, so successive quit attempts rotate through the
				// ads. With three exit ads the order shown is 1, 2, 0, 1, and with one ad it stays
				// 0.
				exitAdIndex++;
				if (exitAdIndex >= exitAds.Length) {
					exitAdIndex = 0;
				}
				// The completion lambda reads the exitAdIndex field when the download finishes,
				// not a copy taken when it started.
				StartCoroutine (BPNetworkUtils.DownloadImage (exitAdImg, exitAds [exitAdIndex].ExitAdsImageUrl, () => {
					exitAdImg.gameObject.SetActive (true);
					LoadingInfo.SetActive (false);
					BPDebug.LogMessage ("DownloadedImage:" + exitAdIndex);
					GoogleAnalyticManager.Instance.ReportEvent (EventCategory.ExitAd, String.Format ("{0}Show", exitAds [exitAdIndex].AdsTitle));
				}));
			}
		}

		//Touch callback from game object
		public void OnExitAdClick ()
		{
			if (exitAds != null && exitAdIndex < exitAds.Length) {				
				GoogleAnalyticManager.Instance.ReportEvent (EventCategory.ExitAd, String.Format ("{0}Click", exitAds [exitAdIndex].AdsTitle));
				Application.OpenURL (exitAds [exitAdIndex].AdsUrl);
			} 
		}

		/// <summary>
		/// Called every changeAdsDuration seconds. Like the exit ad, it advances the index first
		/// and wraps at the end. The icon becomes visible only after its image has downloaded.
		/// </summary>
		private void SequenceShowFloatAds ()
		{
			if (floatAds != null && floatAds.Length > 0) {
				floatAdIndex++;
				if (floatAdIndex >= floatAds.Length) {
					floatAdIndex = 0;
				}
				AdsItem item = floatAds [floatAdIndex];	
				StartCoroutine (BPNetworkUtils.DownloadImage (adsIcon, item.FloatAdsImageUrl, () => {
					floatAd.SetActive (true);
					GoogleAnalyticManager.Instance.ReportEvent (EventCategory.FloatAd, "Show");
				}));
				adsUrl = item.AdsUrl;
			}
		}

		private void ShowCrossAdsList ()
		{
			moreAd.SetActive (moreAds.Length > 0);
			// Removes the previous entries before rebuilding. Each new item is named and tagged
			// with its index into moreAds.
			for (int i = 0; i < crossAdsGrid.transform.childCount; i++) {
				Destroy (crossAdsGrid.transform.GetChild (i).gameObject);
			}
			for (int i = 0; i < moreAds.Length; i++) {
				AdsItem item = moreAds [i];

				CrossAdsItem go = Instantiate (crossAdsItemPrefab, Vector3.zero, Quaternion.identity)as CrossAdsItem;
				go.name = i.ToString ();
				go.transform.parent = crossAdsGrid.transform;
				go.SetAdapter (item, OnClickAdsItem, i);
				go.transform.localScale = Vector3.one;
			}
			crossAdsGrid.repositionNow = true;
		}

		//Touch callback from game object
		public void OnClickAdsItem (int index)
		{
			// index is the position given to SetAdapter in ShowCrossAdsList, so it points into the
			// current moreAds array.
			GoogleAnalyticManager.Instance.ReportEvent (EventCategory.MoreAd, String.Format ("{0}Click", moreAds [index].AdsTitle));
			Application.OpenURL (moreAds [index].AdsUrl);
		}

		public void OnQuitYesClick ()
		{			
			GameConfigLoader.SetTodayConfigLoaded (false);
			Application.Quit ();
		}

		public void OnQuitNoClick ()
		{
			// Hides both the exit ad and the plain quit popup, since ShowQuitGame may have opened
			// either one.
			isPopupShowed = false;
			exitAd.SetActive (false);
			quitPopup.SetActive (false);
			transparent.SetActive (false);
		}

		//Touch callback from Game Object
		public void OnClickFloatAds ()
		{
			if (floatAdIndex < floatAds.Length) {
				GoogleAnalyticManager.Instance.ReportEvent (EventCategory.FloatAd, String.Format ("{0}Click", floatAds [floatAdIndex].AdsTitle));
				Application.OpenURL (floatAds [floatAdIndex].AdsUrl); 
			}
		}

		//Touch callback from Game ad object
		public void OnMoreAdExit ()
		{		
			isPopupShowed = false;
			// The stored callback runs before the popup is hidden.
			if (moreAdExitCallback != null) {
				moreAdExitCallback ();
			}		
			moreAd.SetActive (false);
			transparent.SetActive (false);
		}

		public void ShowUpdate (string msg, string url)
		{
			updatePopupNo.SetActive (true);
			updatePopupYes.SetActive (true);
			updatePopupOk.SetActive (false);
			updateUrl = url;

			// An empty message keeps whatever text the label already had.
			if (!string.IsNullOrEmpty (msg)) {
				updateMsg.text = msg;
			}
			updatePopup.SetActive (true);
			transparent.SetActive (true);
		}

		/// <summary>
		/// The variant with only an OK button. It leaves updateUrl unchanged.
		/// </summary>
		public void ShowUpdate (string msg)
		{
			updatePopupNo.SetActive (false);
			updatePopupYes.SetActive (false);
			updatePopupOk.SetActive (true);

			if (!string.IsNullOrEmpty (msg)) {
				updateMsg.text = msg;
			}
			updatePopup.SetActive (true);
			transparent.SetActive (true);

		}

		//Touch callback
		public void OnYesUpdateClick ()
		{
			// Puts the buttons back in the Yes/No layout, then opens any stored update link.
			updatePopupNo.SetActive (true);
			updatePopupYes.SetActive (true);
			updatePopupOk.SetActive (false);
			updatePopup.SetActive (false);
			transparent.SetActive (false);

			if (!string.IsNullOrEmpty (updateUrl)) {
				Application.OpenURL (updateUrl);
			}
		}

		//Touch callback 
		public void OnNoUpdateClick ()
		{
			updatePopup.SetActive (false);
			transparent.SetActive (false);
		}
	}
}

using UnityEngine;

/// <summary>
/// Language selection screen.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	/// <summary>
	/// Initialize the dropdown list with available languages.
	/// </summary>

	void Start()
	{
		mList = GetComponent<UIPopupList>();

		// The list is refilled only when languages exist. Otherwise its existing items stay and
		// only the change handler is hooked up.
		if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				// Null entries are skipped, so item positions need not match language indices.
				if (asset != null) mList.items.Add(asset.name);
			}
			// Shows the active language without the user picking one.
			mList.value = Localization.instance.currentLanguage;
		}

		EventDelegate.Add(mList.onChange, OnChange);
	}

	/// <summary>
	/// Change the selected language.
	/// </summary>

	void OnChange()
	{
		if (Localization.instance != null)
		{
			// UIPopupList.current is the list whose change raised this event.
			Localization.instance.currentLanguage = UIPopupList.current.value;
		}
	}
}

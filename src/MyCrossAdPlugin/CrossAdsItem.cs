using System;
using UnityEngine;

namespace MyCrossAdPlugin
{
	/// <summary>
	/// One ad of the more-ads list: its title and icon; a click calls back with its index.
	/// </summary>
	public class CrossAdsItem : MonoBehaviour
	{
		public UILabel title;
		public UITexture icon;

		private Action<int> onClick;
		private int index;

		public void SetAdapter (AdsItem item, Action<int> onClick, int index)
		{
			this.onClick = onClick;
			this.index = index;
			title.text = item.AdsTitle;
			StartCoroutine (BPNetworkUtils.DownloadImage (icon, item.FloatAdsImageUrl, null));
		}

		//Touch callback from game object
		public void OnClick ()
		{
			onClick (index);
		}
	}
}

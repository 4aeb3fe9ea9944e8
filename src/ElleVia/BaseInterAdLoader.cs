/*
 * Gives each interstitial loader a common shape: subclasses supply Init, loading, availability and
 * showing, and Awake calls Init so adNetwork is set before ItMe is asked.
 */
using UnityEngine;

namespace ElleVia
{
    /// <summary>
    /// Base for one interstitial network's loader, as BaseVideoAdLoader is for videos. It matches a
    /// network through adNetwork.
    /// </summary>
    public abstract class BaseInterAdLoader : MonoBehaviour
    {
        public AdNetwork adNetwork;
        /// <summary>
        /// Only ActiveLoader sets it; nothing here clears it.
        /// </summary>
        private bool isLoaderActived;
        protected bool isRequesting;

        void Awake()
        {
            Init();
        }

        public abstract void Init();

        public abstract void LoadInterAd();

        public abstract bool IsInterAdAvailable();

        public abstract void ShowIntertial();

        public bool ItMe(AdNetwork adNetwork)
        {
            return this.adNetwork == adNetwork;
        }

        public void ActiveLoader()
        {
            isLoaderActived = true;
            // If the object started inactive, this first activation runs Awake and so Init.
            gameObject.SetActive(true);
        }

        public bool IsLoaderActived
        {
            get { return isLoaderActived; }
        }

        public bool IsRequesting
        {
            get { return isRequesting; }
        }
    }
}

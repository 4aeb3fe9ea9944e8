/*
 * Defines the common base for video ad network components. Awake hands off to the subclass's Init,
 * and subclasses report whether skippable or rewarded videos are ready and show them. The Dispath
 * methods forward each outcome to the stored handler, tagged with this loader's adNetwork. A
 * manager finds a loader through ItMe and switches it on with ActiveLoader before using it.
 */
using UnityEngine;

namespace ElleVia
{
    public abstract class BaseVideoAdLoader : MonoBehaviour
    {

        public AdNetwork adNetwork;
        /// <summary>
        /// Set only by ActiveLoader and never cleared in this class, so once a loader is activated
        /// it stays marked active.
        /// </summary>
        private bool isLoaderActived;
        /// <summary>
        /// A subclass stores this before showing a video. While it is null, the Dispath methods do
        /// nothing.
        /// </summary>
        protected WatchVideoResult watchResultHandler;

        protected BaseVideoAdLoader()
        {
        }

        void Awake()
        {
            // Unity runs Awake only once the GameObject is active, so for a loader that starts
            // inactive, the SetActive call in ActiveLoader is what triggers Init.
            Init();
        }

        public abstract void Init();

        public bool IsVideoLoaded()
        {
            // True when either kind of video is ready, so callers still have to choose which one
            // to show.
            return IsSkipableVideoAvailable() || IsRewardVideoAvailable();
        }

        public bool ItMe(AdNetwork adNetwork)
        {
            return this.adNetwork == adNetwork;
        }

        public void DispathVideoSkipEvent()
        {
            if (watchResultHandler != null)
                watchResultHandler(adNetwork, UserVideoAction.USER_SKIP);
        }

        public void DispathVideoCompleteEvent()
        {
            if (watchResultHandler != null)
                watchResultHandler(adNetwork, UserVideoAction.USER_WATCH_SUCCESS);
        }

        public void DispathVideoNotCompleteEvent()
        {
            if (watchResultHandler != null)
                watchResultHandler(adNetwork, UserVideoAction.FAIL);
        }

        public abstract void ShowVideo(WatchVideoResult watchResultHandler);

        public abstract void ShowRewardVideo(WatchVideoResult watchResultHandler);

        public abstract bool IsSkipableVideoAvailable();

        public abstract bool IsRewardVideoAvailable();

        public void ActiveLoader()
        {
            isLoaderActived = true;
            gameObject.SetActive(true);
        }

        public bool IsLoaderActived
        {
            get { return isLoaderActived; }
        }
    }
}

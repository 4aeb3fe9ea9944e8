/*
 * Picks and shows video ads from a rotation of networks, with UNITYADS registered by Init. It
 * mirrors the interstitial manager: adQueue is drained by PopSequence and refilled from
 * initAdQueue, while adNetworkIndex walks initAdQueue. There are three differences. Preloading
 * only activates the next loader. ResetQueue leaves adNetworkIndex alone. ShowVideo chooses
 * between rewarded and skippable videos. Awake creates both collections, so it must run before
 * PushSequence.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ElleVia
{
    /// <summary>
    /// Keeps the sequence of video ad networks and manages their playing order.
    /// </summary>
    public class VideoAdManager : MonoBehaviour
    {
        public BaseVideoAdLoader[] loaderList;

        private WatchVideoResult watchResultHandler;
        private Queue adQueue;
        private ArrayList initAdQueue;

        private int adNetworkIndex;

        private bool isInit;

        private static VideoAdManager instance = null;

        private bool isEnable = true;

        public static VideoAdManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<VideoAdManager>();
                }

                if (instance == null)
                {
                    instance = LoadPrefab<VideoAdManager>("VideoAdManager", true, true);
                }

                return instance;
            }
        }

        public void Init(bool preloadVideo)
        {
            if (GameContext.Instance.gameConfig != null)
            {
                // Only the config decides enablement here. No stored fail count is consulted.
                isEnable = GameContext.Instance.gameConfig.VideoAdEnable;
            }

            // A call that returns early leaves isInit false, so a later call can still initialize.
            if (isInit ||
                !AdManager.IsNetworkAvailable ||
                !isEnable)
            {
                return;
            }

            Instance.PushSequence(AdNetwork.UNITYADS);


            if (preloadVideo)
            {
                Instance.PreloadNextVideo();
            }

            isInit = true;
        }

        void Awake()
        {
            adQueue = new Queue();
            initAdQueue = new ArrayList();
        }

        public bool IsVideoAvalable()
        {
            if (adNetworkIndex >= initAdQueue.Count)
            {
                BPDebug.LogMessage("No AdNetwork exit in list");
                return false;
            }

            AdNetwork network = (AdNetwork)initAdQueue[adNetworkIndex];
            BaseVideoAdLoader baseVideoAdLoader = FindLoader(network);
            // Requires a loader that has been activated and has either kind of video ready.
            return baseVideoAdLoader.IsLoaderActived && baseVideoAdLoader.IsVideoLoaded();
        }

        public Queue PushSequence(AdNetwork adNetwork)
        {
            adQueue.Enqueue(adNetwork);
            
            initAdQueue.Add(adNetwork);
            return adQueue;
        }

        public void ResetQueue()
        {
            // Refills from the full list without resetting adNetworkIndex.
            for (int i = 0; i < initAdQueue.Count; i++)
            {
                adQueue.Enqueue(initAdQueue[i]);
            }
        }

        public BaseVideoAdLoader PopSequence()
        {
            AdNetwork network = (AdNetwork)adQueue.Dequeue();
            if (adQueue.Count == 0)
            {
                ResetQueue();
            }

            BaseVideoAdLoader baseVideoAdLoader = FindLoader(network);
            baseVideoAdLoader.ActiveLoader();
            return baseVideoAdLoader;
        }

        BaseVideoAdLoader FindLoader(AdNetwork adNetwork)
        {
            for (int i = 0; i < loaderList.Length; i++)
            {
                if (loaderList[i].ItMe(adNetwork))
                {
                    return loaderList[i];
                }
            }

            return null;
        }

        public void PreloadNextVideo()
        {
            if (!AdManager.IsNetworkAvailable)
            {
                return;
            }

            if (adNetworkIndex >= initAdQueue.Count)
            {
                BPDebug.LogMessage("No AdNetwork exit in list");
                return;
            }

            AdNetwork network = (AdNetwork)initAdQueue[adNetworkIndex];
            BaseVideoAdLoader baseVideoAdLoader = FindLoader(network);
            // Activating the loader is the whole preload step. It can trigger the loader's Awake
            // and therefore its Init.
            baseVideoAdLoader.ActiveLoader();

            // The index advances on every call and wraps to 0 after the last network.
            adNetworkIndex++;
            if (adNetworkIndex == initAdQueue.Count)
            {
                adNetworkIndex = 0;
            }
        }

        public void ShowVideo(WatchVideoResult watchResultHandler, bool reward)
        {
            if (!isInit || !isEnable)
            {
                if (watchResultHandler != null)
                    watchResultHandler.Invoke(AdNetwork.NONE, UserVideoAction.FAIL);
                return;
            }

            BaseVideoAdLoader baseVideoAdLoader = PopSequence();
            // True if either kind is ready, so one of the three branches below always shows
            // something.
            if (baseVideoAdLoader.IsVideoLoaded())
            {
                // A requested and ready reward video comes first, then a ready skippable one, then
                // the reward video. The last branch is reached only when the reward video is the
                // ready one. For example, with reward false and only rewardZoneId ready,
                // ShowRewardVideo is used.
                if (reward && baseVideoAdLoader.IsRewardVideoAvailable())
                    baseVideoAdLoader.ShowRewardVideo(watchResultHandler);
                else if (baseVideoAdLoader.IsSkipableVideoAvailable())
                    baseVideoAdLoader.ShowVideo(watchResultHandler);
                else
                    baseVideoAdLoader.ShowRewardVideo(watchResultHandler);

            }
            else
            {
                // VIDEO_UNAVAILABLE names the network that had nothing ready, unlike the FAIL with
                // NONE sent when the manager is off.
                if (watchResultHandler != null)
                    watchResultHandler.Invoke(baseVideoAdLoader.adNetwork, UserVideoAction.VIDEO_UNAVAILABLE);
            }
            // Runs after every show attempt, shown or not.
            PreloadNextVideo();
        }

        static T LoadPrefab<T>(string path, bool setActive, bool dontDetroyOnLoad) where T : MonoBehaviour
        {
            // Renames the clone to the last path segment, keeps it across scene loads when asked,
            // and sets its active state after fetching the component.
            GameObject prefab = (GameObject)Instantiate(Resources.Load(path));
            string[] splittenPath = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            prefab.name = splittenPath[splittenPath.Length - 1];

            if (dontDetroyOnLoad)
            {
                DontDestroyOnLoad(prefab);
            }

            T component = prefab.GetComponent<T>();
            prefab.SetActive(setActive);
            return component;
        }
    }

}

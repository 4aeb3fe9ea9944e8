/*
 * Picks and shows interstitial ads from a rotation of networks. Init decides whether interstitials
 * are enabled from the config and the stored fail count, then registers ADMOB and can preload an
 * ad. Two structures share the network list. adQueue is drained by PopSequence when showing and
 * refilled from initAdQueue. adNetworkIndex walks initAdQueue for preloading and availability
 * checks. ShowInterAd pops the next loader, shows it if ready, reports the result to the callback
 * and then preloads the next network. Awake must run before PushSequence, because it creates both
 * collections.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ElleVia
{
    public class InterAdManager : MonoBehaviour
    {
        public BaseInterAdLoader[] loaderList;

        /// <summary>
        /// The networks waiting to be shown, in order. It is consumed by PopSequence.
        /// </summary>
        private Queue adQueue;
        /// <summary>
        /// The full registered list, kept so adQueue can be refilled and so adNetworkIndex can
        /// index it.
        /// </summary>
        private ArrayList initAdQueue;

        /// <summary>
        /// Position in initAdQueue of the next network to preload. It wraps back to 0 at the end of
        /// the list.
        /// </summary>
        private int adNetworkIndex;

        private bool isInit;

        private static InterAdManager instance = null;

        private bool isEnable = true;

        public static InterAdManager Instance
        {
            get
            {
                // An instance already in the scene is used first. Only when there is none is the
                // prefab loaded.
                if (instance == null)
                {
                    instance = FindObjectOfType<InterAdManager>();
                }

                if (instance == null)
                {
                    instance = LoadPrefab<InterAdManager>("InterAdManager", true, true);
                }

                return instance;
            }
        }

        void Awake()
        {
            adQueue = new Queue();
            initAdQueue = new ArrayList();
        }

        public void Init(bool preloadAd)
        {
            if (GameContext.Instance.gameConfig != null)
            {
                isEnable = GameContext.Instance.gameConfig.IntertialEnable;
            }

            // The stored fail count only turns isEnable off: a count above 30 turns interstitials
            // off, and otherwise the config's value stands.
            isEnable = isEnable && PlayerPrefs.GetInt("requestedFailCount", 0) <= 30;

            // A call that returns here leaves isInit false, so calling again later can still
            // initialize, for example once the network is available.
            if (isInit ||
                !AdManager.IsNetworkAvailable ||
                !isEnable)
            {
                return;
            }

            // Registration and preloading go through the shared Instance rather than this object.
            Instance.PushSequence(AdNetwork.ADMOB);

            if (preloadAd)
            {
                Instance.PreloadNextInterAd();
            }

            isInit = true;
        }

        public bool IsInterAdAvailable()
        {
            // With an empty list, the index 0 equals the count, so this returns false.
            if (adNetworkIndex >= initAdQueue.Count)
            {
                BPDebug.LogMessage("No AdNetwork exit in list");
                return false;
            }

            AdNetwork network = (AdNetwork)initAdQueue[adNetworkIndex];
            BaseInterAdLoader interAdLoader = FindLoader(network);
            // The loader must have been switched on by ActiveLoader and must also report a ready
            // ad.
            return interAdLoader.IsLoaderActived && interAdLoader.IsInterAdAvailable();
        }

        public Queue PushSequence(AdNetwork adNetwork)
        {
            adQueue.Enqueue(adNetwork);

            initAdQueue.Add(adNetwork);
            return adQueue;
        }

        public void ResetQueue()
        {
            // Unlike the video manager, refilling here also restarts preloading from the first
            // network.
            adNetworkIndex = 0;
            for (int i = 0; i < initAdQueue.Count; i++)
            {
                adQueue.Enqueue(initAdQueue[i]);
            }
        }

        public BaseInterAdLoader PopSequence()
        {
            AdNetwork network = (AdNetwork)adQueue.Dequeue();
            // The queue is refilled as soon as its last item is taken, so the next Dequeue never
            // hits an empty queue. With initAdQueue [ADMOB], popping ADMOB empties adQueue, and it
            // is immediately refilled to [ADMOB].
            if (adQueue.Count == 0)
            {
                ResetQueue();
            }

            BaseInterAdLoader interAdLoader = FindLoader(network);
            interAdLoader.ActiveLoader();
            return interAdLoader;
        }

        BaseInterAdLoader FindLoader(AdNetwork adNetwork)
        {
            // Linear search that returns the first loader whose adNetwork matches.
            for (int i = 0; i < loaderList.Length; i++)
            {
                if (loaderList[i].ItMe(adNetwork))
                {
                    return loaderList[i];
                }
            }

            return null;
        }

        public void PreloadNextInterAd()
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
            BaseInterAdLoader interAdLoader = FindLoader(network);
            interAdLoader.ActiveLoader();

            // While the loader is still requesting, the index is not advanced, so the same network
            // is tried again on the next call.
            if (!interAdLoader.IsRequesting)
            {
                interAdLoader.LoadInterAd();

                BPDebug.LogMessage(string.Format("Requesting{0}", network.ToString()));
                BPDebug.LogMessage("Preload index: " + adNetworkIndex);

                adNetworkIndex++;
                // Wraps the index. With two networks, it goes 0, 1, 0.
                if (adNetworkIndex == initAdQueue.Count)
                {
                    adNetworkIndex = 0;
                }
            }
        }

        public void ShowInterAd(InterAdShowResult showResult)
        {
            if (!isInit || !isEnable)
            {
                if (showResult != null)
                    showResult.Invoke(AdNetwork.NONE, false);
                return;
            }

            BaseInterAdLoader interAdLoader = PopSequence();
            if (interAdLoader.IsInterAdAvailable())
            {
                // This logs the queue length after the pop, not the preload index.
                BPDebug.LogMessage("Showed index: " + adQueue.Count);
                interAdLoader.ShowIntertial();

                if (showResult != null)
                    showResult.Invoke(interAdLoader.adNetwork, true);
            }
            else
            {
                if (showResult != null)
                    showResult.Invoke(interAdLoader.adNetwork, false);
            }

            // Runs after every show attempt, whether or not an ad was shown.
            PreloadNextInterAd();
        }

        static T LoadPrefab<T>(string path, bool setActive, bool dontDetroyOnLoad) where T : MonoBehaviour
        {
            // Unity appends "(Clone)" to instantiated names, so the name is reset to the last path
            // segment. For example, "Ads/InterAdManager" becomes "InterAdManager".
            GameObject prefab = (GameObject)Instantiate(Resources.Load(path));
            string[] splittenPath = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            prefab.name = splittenPath[splittenPath.Length - 1];
            
            if (dontDetroyOnLoad)
            {
                DontDestroyOnLoad(prefab);
            }

            T component = prefab.GetComponent<T>();
            // The component is fetched before the object's active state is set, then returned.
            prefab.SetActive(setActive);
            return component;
        }
    }

}

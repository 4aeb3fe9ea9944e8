/*
 * Implements the video loader on Unity Ads. Init takes the game ID from androidGameId, or from the
 * config's UnityId when that is non-empty. It initializes Advertisement only when the ID is
 * present, the platform is supported and Unity Ads is not yet initialized. Both show methods store
 * the handler and show the zoneId or rewardZoneId placement. Every result is then routed through
 * HandleShowResult to the base class's Dispath methods. Availability is Advertisement.IsReady on
 * the matching placement.
 */
using System;
using UnityEngine.Advertisements;

namespace ElleVia
{

    public class UnityAdsVideoLoader : BaseVideoAdLoader
    {
        public string androidGameId = string.Empty;
        public string iosGameId = string.Empty;
        public string zoneId;
        public string rewardZoneId;
        public bool enableTestMode;

        public UnityAdsVideoLoader()
        {
        }

        public override void Init()
        {
            string gameId = androidGameId;
            // A non-empty UnityId in the config overrides the inspector's androidGameId.
            if (GameContext.Instance.gameConfig != null && !string.IsNullOrEmpty(GameContext.Instance.gameConfig.UnityId))
            {
                gameId = GameContext.Instance.gameConfig.UnityId;
            }

            // The checks run in order and stop at the first failure, so at most one message is
            // logged and Initialize is reached only after all of them pass.
            if (String.IsNullOrEmpty(gameId))
            {
                BPDebug.LogMessage("Failed to initialize Unity Ads. Game ID is null or empty.");
            }
            else if (!Advertisement.isSupported)
            {
                BPDebug.LogMessage("Unable to initialize Unity Ads. Platform not supported.");
            }
            else if (Advertisement.isInitialized)
            {
                BPDebug.LogMessage("Unity Ads is already initialized.");
            }
            else
            {
                BPDebug.LogMessage(String.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
                    gameId, enableTestMode ? "enabled" : "disabled"));

                Advertisement.Initialize(gameId, enableTestMode);
            }
        }

        public override void ShowVideo(WatchVideoResult watchResultHandler)
        {
            // The handler is stored before Show so the result callback can dispatch to it. A later
            // show replaces it, so only the most recent caller is notified.
            this.watchResultHandler = watchResultHandler;
            ShowOptions option = new ShowOptions();
            option.resultCallback = HandleShowResult;
            Advertisement.Show(zoneId, option);
        }

        public override void ShowRewardVideo(WatchVideoResult watchResultHandler)
        {
            this.watchResultHandler = watchResultHandler;
            ShowOptions option = new ShowOptions();
            option.resultCallback = HandleShowResult;
            Advertisement.Show(rewardZoneId, option);
        }

        void HandleShowResult(ShowResult result)
        {
            // Finished maps to USER_WATCH_SUCCESS, Skipped to USER_SKIP and Failed to FAIL.
            switch (result)
            {
                case ShowResult.Finished:
                    DispathVideoCompleteEvent();
                    break;
                case ShowResult.Skipped:
                    DispathVideoSkipEvent();
                    break;
                case ShowResult.Failed:
                    DispathVideoNotCompleteEvent();
                    break;
            }
        }

        public override bool IsSkipableVideoAvailable()
        {
            // Readiness of the skippable placement. IsRewardVideoAvailable checks rewardZoneId the
            // same way.
            return Advertisement.IsReady(zoneId);
        }

        public override bool IsRewardVideoAvailable()
        {
            return Advertisement.IsReady(rewardZoneId);
        }

    }
}

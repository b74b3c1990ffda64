// Stand-ins for the ad services: Unity Ads (UnityEngine.Advertisements) and Chartboost (ChartboostSDK, with its
// MiniJSON helper namespace). Not the services: an ad becomes ready 3 s of real (unscaled) time after it is asked for
// (and again 3 s after it was shown); a show is kept where a run can see it and reports that the ad was watched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        const float Delay = 3f;
        static float initializedAt;
        static readonly Dictionary<string, float> readyAt = new Dictionary<string, float>();
        public static readonly List<string> shown = new List<string>();

        /// <summary>
        /// Only Android counts as supported here; Unity Ads also reports iOS as supported.
        /// </summary>
        public static bool isSupported => Application.platform == RuntimePlatform.Android;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            initializedAt = Time.unscaledTime;
        }

        public static bool IsReady(string placementId) =>
            isInitialized && Time.unscaledTime >= readyAt.GetValueOrDefault(placementId, initializedAt + Delay);

        public static void Show(string placementId, ShowOptions options = null)
        {
            // The result arrives during this call, and it is Finished whenever an ad is ready; the
            // real SDK plays the ad first and reports Skipped if the player skips it.
            if (!IsReady(placementId)) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
            shown.Add(placementId);
            readyAt[placementId] = Time.unscaledTime + Delay;
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }

        internal static void Reset()
        {
            isInitialized = false;
            readyAt.Clear();
            shown.Clear();
        }
    }
}

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        readonly string location;
        CBLocation(string location) { this.location = location; }
        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
        public override string ToString() => location;
    }

    public enum CBImpressionError { Internal = 0, NoAdFound = 6 }

    public static class Chartboost
    {
        const float Delay = 3f;
        static readonly Dictionary<CBLocation, float> interstitials = new Dictionary<CBLocation, float>();
        static readonly Dictionary<CBLocation, float> rewardedVideos = new Dictionary<CBLocation, float>();
        public static readonly List<string> shown = new List<string>();

        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

        static bool Ready(Dictionary<CBLocation, float> cache, CBLocation location) =>
            cache.TryGetValue(location, out float at) && Time.unscaledTime >= at;

        public static void cacheInterstitial(CBLocation location) => interstitials.TryAdd(location, Time.unscaledTime + Delay);
        public static bool hasInterstitial(CBLocation location) => Ready(interstitials, location);

        public static void showInterstitial(CBLocation location)
        {
            if (!hasInterstitial(location)) return;
            interstitials.Remove(location);
            shown.Add("interstitial " + location);
        }

        public static void cacheRewardedVideo(CBLocation location) => rewardedVideos.TryAdd(location, Time.unscaledTime + Delay);
        public static bool hasRewardedVideo(CBLocation location) => Ready(rewardedVideos, location);

        public static void showRewardedVideo(CBLocation location)
        {
            if (!hasRewardedVideo(location)) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); return; }
            rewardedVideos.Remove(location);
            shown.Add("rewarded " + location);
            // Fires at once with a reward of 1; Chartboost reports completion after the video has
            // played, with the reward set for it.
            didCompleteRewardedVideo?.Invoke(location, 1);
        }

        internal static void Reset()
        {
            interstitials.Clear();
            rewardedVideos.Clear();
            shown.Clear();
            didCompleteRewardedVideo = null;
            didFailToLoadRewardedVideo = null;
        }
    }
}

namespace MiniJSON
{
    /// <summary>Placeholder: the files only import this namespace.</summary>
    public static class Json { }
}

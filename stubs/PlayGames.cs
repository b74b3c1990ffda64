// Stand-in for the Play Games sign-in service: Unity's Social API, GooglePlayGames.PlayGamesPlatform, and the empty
// plugin and Play Services binding types that the interface files under src/ name. Not the service: sign-in answers
// at once from a switch the host sets (signed in by default), and reports are kept per achievement id.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in answers synchronously from signInAccepted, while the real sign-in completes
            /// later.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = signInAccepted;
                callback(authenticated);
            }
        }

        /// <summary>The host's switch: whether a sign-in succeeds.</summary>
        public static bool signInAccepted = true;
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser => user;
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        /// <summary>Every report and increment asked for, answered or not.</summary>
        public int reportAttempts { get; private set; }
        public int achievementsUIShown { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            Instance ??= new PlayGamesPlatform();
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            reportAttempts++;
            if (user.authenticated) progress[achievementID] = Math.Max(value, progress.GetValueOrDefault(achievementID));
            callback?.Invoke(user.authenticated);
        }

        public void IncrementAchievement(string achievementID, int stepsToIncrement, Action<bool> callback)
        {
            reportAttempts++;
            if (user.authenticated) steps[achievementID] = steps.GetValueOrDefault(achievementID) + stepsToIncrement;
            callback?.Invoke(user.authenticated);
        }

        /// <summary>
        /// Calls are only counted while signed in and no screen opens, unlike the real call, which
        /// shows the achievements UI.
        /// </summary>
        public void ShowAchievementsUI()
        {
            if (user.authenticated) achievementsUIShown++;
        }

        internal static void Reset()
        {
            Instance = null;
            signInAccepted = true;
            UnityEngine.Social.Active = null;
        }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>
    /// These types have empty bodies, unlike the plugin's and Play Services' classes, which carry
    /// members.
    /// </summary>
    public class PlatformConfiguration { }
    public class TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration { }
    /// <summary>
    /// These enums hold a single value each, while the real ones define more.
    /// </summary>
    public enum CommonStatusCodes { Success = 0 }
    public class PlayerStats { }
    public enum ResponseStatus { Success = 1 }
    public enum SelectUIStatus { SavedGameSelected = 1 }
    public struct SavedGameMetadataUpdate { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
    public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}

// Stand-ins for outside services: CPlayerPrefs, Google Play Games, the app store and the friends service.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ZKWCryptoPlayerPrefs
{
    /// <summary>
    /// Answers at once from the static DeclineSignIn flag and calls back synchronously, where
    /// Google Play Games signs in asynchronously through its own sign-in flow.
    /// </summary>
    public static class CPlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !PlayGamesPlatform.DeclineSignIn;
            UnityEngine.Debug.Log(authenticated ? "[PlayGames] Sign-in accepted" : "[PlayGames] Sign-in declined");
            if (callback != null)
            {
                callback(authenticated);
            }
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance;
        public static bool DeclineSignIn;
        public static Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
        public static int LeaderboardShownCount;

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public ILocalUser localUser { get { return user; } }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
            {
                Instance = new PlayGamesPlatform();
            }
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Records the score in the static Scores table and logs it, where Google Play Games
        /// submits it to the leaderboard service.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                if (!Scores.ContainsKey(board))
                {
                    Scores[board] = new List<long>();
                }
                Scores[board].Add(score);
                UnityEngine.Debug.Log("[PlayGames] ReportScore " + board + " " + score);
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        /// <summary>
        /// Only counts the call and logs each board's best score, where Google Play Games opens its
        /// leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            LeaderboardShownCount++;
            StringBuilder line = new StringBuilder("[PlayGames] Leaderboard");
            foreach (KeyValuePair<string, List<long>> board in Scores)
            {
                long best = long.MinValue;
                foreach (long score in board.Value)
                {
                    best = Math.Max(best, score);
                }
                line.Append(" " + board.Key + ": " + best);
            }
            UnityEngine.Debug.Log(line.ToString());
        }

        internal static void Reset()
        {
            Instance = null;
            DeclineSignIn = false;
            Scores.Clear();
            LeaderboardShownCount = 0;
        }
    }
}

namespace Billing
{
    public static class Store
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly HashSet<string> owned = new HashSet<string>();

        public static bool Purchase(string productId)
        {
            bool ok = productId != null && paid.Contains(productId);
            if (ok)
            {
                owned.Add(productId);
            }
            UnityEngine.Debug.Log("[Billing] Purchase " + productId + (ok ? ": paid" : ": unpaid"));
            return ok;
        }

        public static bool IsOwned(string productId)
        {
            return productId != null && owned.Contains(productId);
        }

        // Only tests call this: the next purchases of this product are paid.
        public static void SetPaid(string productId)
        {
            paid.Add(productId);
        }

        internal static void Reset()
        {
            paid.Clear();
            owned.Clear();
        }
    }
}

public static class FaceController
{
    static string avatarUrls;
    static string levels;

    public static void SetFriends(string avatarUrls, string levels)
    {
        FaceController.avatarUrls = avatarUrls;
        FaceController.levels = levels;
    }

    public static string GetFriendAvatarUrls()
    {
        return avatarUrls ?? string.Empty;
    }

    public static string GetFriendLevels()
    {
        return levels ?? string.Empty;
    }

    // The stand-in has no server to ask for new levels.
    public static void ChangeFriendLevels()
    {
    }

    internal static void Reset()
    {
        avatarUrls = null;
        levels = null;
    }
}

/*
 * Wraps Google Play Games sign-in and leaderboards through Unity's Social API. Creating an
 * instance activates the Play Games platform and tries to sign in, unless an earlier attempt was
 * declined, which is remembered in PlayerPrefs. While a sign-in popup is open,
 * GameManager.PopUpPausedGame is set; it is cleared half a second after the result arrives. Scores
 * are sent only after a successful sign-in.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GoogleGameServices {
    public static GoogleGameServices instance;
    /// <summary>
    /// Static, so the sign-in result is shared by every instance and read by ReportScore and
    /// ShowLeaderboard.
    /// </summary>
    static bool LoggedIn = false;
    static Action<bool> authenticateCallback;
    static Action<bool> reportScoreCallback;
    static Action<bool> leaderboardCallback;
    static Timer.Task authenticateTask;
    static Timer.Task leaderboardTask;
    public GoogleGameServices() {
        PlayGamesPlatform.Activate();
        FirstLogin();
    }
    void Authenticate() {
        GameManager.PopUpPausedGame = true;
        Social.localUser.Authenticate((bool success) => {
            LoggedIn = success;
            if(!success) {
                // A failed or cancelled sign-in stops FirstLogin from asking again on later
                // launches; only a successful sign-in from ShowLeaderboard resets the flag.
                PlayerPrefs.SetInt("declined_play_services", 1);
            }

            Timer.Schedule(DonotDestroyOnLoad.instance, 0.5f, () => { GameManager.PopUpPausedGame = false; });
        });
    }

    public void FirstLogin() {
        int declined = PlayerPrefs.GetInt("declined_play_services", 0);
        if(declined == 1) {
            return;
        }

        Authenticate();
    }

    public void ReportScore(int score, GameMode currentMode) {
        if(!LoggedIn) {
            return;
        }

        // Any mode other than NONE falls back to the MODE_8 leaderboard id.
        string codeId = "LEADERBOARD_ID_MODE_8"; //GameMode.MODE_8
        switch(currentMode) {
            case GameMode.MODE_8:
                codeId = "LEADERBOARD_ID_MODE_8";
                break;
            case GameMode.NONE:
                codeId = "LEADERBOARD_ID_MAX_WEIGHT";
                break;
        }

        Social.ReportScore(score, codeId, (bool success) => { });
    }

    public void ShowLeaderboard() {
        if(LoggedIn) {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
        } else {
            GameManager.PopUpPausedGame = true;
            Social.localUser.Authenticate(delegate (bool success) {
                LoggedIn = success;
                if(success) {
                    ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
                    // After a successful sign-in from the leaderboard button, FirstLogin signs in
                    // automatically again on later launches.
                    PlayerPrefs.SetInt("declined_play_services", 0);
                }
                Timer.Schedule(DonotDestroyOnLoad.instance, 0.5f, () => { GameManager.PopUpPausedGame = false; });
            });
        }
    }
}

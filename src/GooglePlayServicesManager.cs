/*
 * Signs in to Google Play Games at startup and reports scores to one of four leaderboards chosen
 * by play mode. The first instance survives scene loads and makes PlayGamesPlatform the backend
 * behind Unity's Social API before it authenticates. Score reports and the leaderboard UI are
 * skipped while the local user is not authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


public class GooglePlayServicesManager : MonoBehaviour {
    public static GooglePlayServicesManager instance = null;

    public Text debugText;



    private string leaderboardIdSingle = "LEADERBOARD_ID_SINGLE";
    private string leaderboardIdMultiplayer = "LEADERBOARD_ID_MULTIPLAYER";
    private string leaderboardIdApple = "LEADERBOARD_ID_APPLE";
    private string leaderboardIdBottle = "LEADERBOARD_ID_BOTTLE";


    private void Awake() {
        if (instance == null) {
            Debug.Log("GooglePlayServicesManager init");
            instance = this;
            DontDestroyOnLoad(gameObject);
            InitGPS();
        } else {
            // A second instance only logs this and stays in the scene; it does not destroy itself.
            Debug.Log("GooglePlayServicesManager already init");
        }
    }

    private void InitGPS() {
        Debug.Log("GooglePlayServicesManager InitAds");

        SignIn();
    }


    private void SignIn() {
        // Must run before Authenticate so that the Social calls below go through Play Games.
        GooglePlayGames.PlayGamesPlatform.Activate();
        // The result is ignored, so a failed sign-in only leaves the user unauthenticated and the
        // later calls do nothing.
        Social.localUser.Authenticate((bool success) => {
        });
    }

    public void SubmitScore(PlayMode mode, int score) {
        string leaderboardId = string.Empty;

        // A PlayMode outside these four cases leaves no leaderboard chosen.
        switch (mode) {
            case PlayMode.Single:
                leaderboardId = leaderboardIdSingle;
                break;
            case PlayMode.Multiplayer:
                leaderboardId = leaderboardIdMultiplayer;
                break;
            case PlayMode.Apple:
                leaderboardId = leaderboardIdApple;
                break;
            case PlayMode.Bottle:
                leaderboardId = leaderboardIdBottle;
                break;
        }

        // When the user is not signed in, the score is dropped, not queued.
        if (Social.localUser.authenticated) {
            Social.ReportScore(score, leaderboardId, success => {
            });
        }
    }

    public void ShowLeaderboard() {
        if (Social.localUser.authenticated) {
            Social.ShowLeaderboardUI();
        }
    }
}

/*
 * Sets up Google Play Games as the active Social platform on Start, keeps its object across scene
 * loads and signs the user in. Afterwards it reports scores to the leaderboard named by
 * Leaderboard_ID, opens that leaderboard, and can sign out. Sign-in and score results are only
 * logged.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System;

public class LeaderboardManager : SingletonForScripts<LeaderboardManager>
{
    public string Leaderboard_ID;
    private static Action<bool> pa;

    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        init();
    }


    public void init()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate makes PlayGamesPlatform the Social.Active implementation, which the
        // Social.localUser and Social.ReportScore calls and the cast in Signout rely on.
        PlayGamesPlatform.Activate();

        signin();

    }

    public void signin()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Successfully Signed-in to LeaderBoard");
            }
            else
            {
                Debug.Log("Error Sign-in to LeaderBoard");
            }
        });
    }

    public void UpdateScore(long score)
    {
        // The callback only logs success or failure; nothing is retried.
        Social.ReportScore(score, Leaderboard_ID, ((success) => {
            if (success)
            {
                Debug.Log("Score" + score + " Updated!!!");
            }
            else
            {
                Debug.Log("Score was not Updated!!!");
            }
        }));

    }

    public void ShowLeaderBoard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(Leaderboard_ID);
    }

    public void Signout()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

}

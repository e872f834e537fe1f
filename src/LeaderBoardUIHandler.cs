/*
 * Button handlers that forward sign-in, sign-out, showing the leaderboard and a score report to
 * the LeaderboardManager singleton; the reported score is the fixed value 3000.
 */
using UnityEngine;

public class LeaderBoardUIHandler : MonoBehaviour
{
    public void SignIn()
    {
            SingletonForScripts<LeaderboardManager>.Instance.signin();
    }

    public void SubmitScore()
    {
        SingletonForScripts<LeaderboardManager>.Instance.UpdateScore(3000);
    }

    public void showLeaderBoard()
    {
        SingletonForScripts<LeaderboardManager>.Instance.ShowLeaderBoard();
    }

    public void SignOut()
    {
        SingletonForScripts<LeaderboardManager>.Instance.Signout();
    }

}

/*
 * Connects the game to Google Play Games leaderboards: Awake makes that platform Social.Active,
 * then Start waits two seconds and signs in only if the device reports some network reachability.
 * Showing the leaderboard and posting a score also check reachability first, and posting needs a
 * signed-in user; the results are only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SocialPlatforms;

using GooglePlayGames;

public class LeaderBoardScript : MonoBehaviour
{
    public string leaderboard;
    IEnumerator Start()
    {
       
        yield return new WaitForSeconds(2f);
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            LogIn();
        }

    }
    void Awake()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        // The casts of Social.Active to PlayGamesPlatform below depend on this activation having
        // run.
        PlayGamesPlatform.Activate();
    }

   public void LogIn()    
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Login Sucess");
            }
            else
            {
                Debug.Log("Login failed");
            }
        });
    }
    public void OnShowLeaderBoard()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard);
           
        }
       

    }
   public void OnAddScoreToLeaderBorad()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            if(Social.localUser.authenticated)
            {
                // The score sent is always the fixed value 100, under the leaderboard ID held in
                // the leaderboard field.
                Social.ReportScore(100, leaderboard, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Update Score Success");
                    }
                    else
                    {

                        Debug.Log("Update Score Fail");
                    }
                });
            }
        }
    }

 
        

    public void OnLogOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }
    public void OnNextScene()
    {
        Application.LoadLevel(1);
    }
    public void OnNotificationScene()
    {
        Application.LoadLevel(3);
    }
}

/*
 * Sends GameAnalytics progression events when the game starts, pauses, resumes and quits.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class ReportAnalytics : MonoBehaviour {

	bool isGamePause;

	private void Start()
	{
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "GameStart");
	}

	private void OnApplicationPause(bool isPause)
	{
		if (isPause) 
		{
			isGamePause = isPause;
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "GamePaused");
		}
		else if(isGamePause)
		{
			isGamePause = isPause;
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "GameResume");
		}
	}

	private void OnApplicationQuit()
	{
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "GameQuit");
	}
}

/*
 * Runs a short slow-motion cutaway. SetTarget aims this camera at a target, hides the main camera,
 * disables both control groups and halves the time scale. A coroutine later restores the camera,
 * controls and normal speed, then hides ActionObj.
 */
using UnityEngine;
using System.Collections;

public class ActionCamera : MonoBehaviour {
public Transform Target;
public GameObject MainCameraObj;
public CanvasGroup PlayerControls;
public CanvasGroup PlayerControls1;
public GameObject ActionObj;

	void Update () {
		if (Target)
		{
            transform.LookAt(Target);
		}
	}

	public void SetTarget(Transform target)
	{
		Target = target;
		MainCameraObj.SetActive (false);
		ToggleControls (false);	
		Time.timeScale = 0.5f;	
		StartCoroutine (ResetTimer ());
	}

	IEnumerator ResetTimer()
	{	
		// WaitForSeconds counts scaled time, so at a time scale of 0.5 this 1.25 second wait lasts
		// about 2.5 real seconds.
		yield return new WaitForSeconds (1.25f);
		MainCameraObj.SetActive (true);
		ToggleControls (true);
		Time.timeScale = 1;
		ActionObj.SetActive (false);
	}

	public void ToggleControls(bool State)
	{
		if(State){
			PlayerControls.alpha = 1;
			PlayerControls1.alpha = 1;	
		}
		PlayerControls.interactable = State;
		PlayerControls.blocksRaycasts = State;
		PlayerControls1.interactable = State;
		PlayerControls1.blocksRaycasts = State;
	}
}

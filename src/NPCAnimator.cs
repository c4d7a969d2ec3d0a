/*
 * Plays named states on an Animator found on this object or its children, which Init must locate
 * before the other calls.
 */
using UnityEngine;

public class NPCAnimator : MonoBehaviour
{

	private Animator Anim;

	[Header ("Animator States")]
	public string IdleState = "Idle";
	public string ChaseState = "Chase";
	public string StrafeState = "Walk";
	public string AttackState = "Attack";
	public string AttackState1 = "Attack2";
	public string DamageState = "Damage";
	public string DeathState = "Death";

	public void Init ()
	{
		Anim = GetComponentInChildren<Animator> ();
	}

	public void UpdateAnimator (string CurrentState)
	{
		if (Anim != null) {

			if (CurrentState.Equals ("Damage")) {
				Anim.SetTrigger ("Damage");
			} else if (CurrentState.Equals ("Death")) {
				Anim.SetTrigger ("Death");
			} else if (!Anim.GetCurrentAnimatorStateInfo (0).IsName (CurrentState)) {
				Anim.Play (CurrentState);
			}
		}
	}

	public void ChangeSpeed(float speed) {
		Anim.speed = speed;
	}
}

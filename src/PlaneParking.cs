/*
 * Sends a parked plane back into the air: when a collider named like PlaneToPark enters this
 * trigger, the plane's animator goes idle and, after DelayBetweenNextFly seconds, its state
 * manager switches to FlyUp. Start caches the wait and components, so the delay is fixed from then
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneParking : MonoBehaviour {

    
    public Transform PlaneToPark;
   
    public NPCBehaviour PlaneToParkBehaviour;

    public float DelayBetweenNextFly = 2f;
    NPCAnimator NPCAnim;
    NPCStateManager NPCState;
    WaitForSeconds Wait;
    // Use this for initialization
    void Start () {
        Wait = new WaitForSeconds(DelayBetweenNextFly);
        NPCAnim = PlaneToParkBehaviour.GetComponent<NPCAnimator>();
        NPCState = PlaneToParkBehaviour.GetComponent<NPCStateManager>();
    }

    private void OnTriggerEnter(Collider Other)
    {
        // Matches by name, so any collider with that same name triggers parking.
        if (Other.name == PlaneToPark.name)
        {
            NPCAnim.UpdateAnimator(NPCAnim.IdleState);
            StartCoroutine(AgainMovePlane());
        }
      
    }

    IEnumerator AgainMovePlane()
    {
        yield return Wait;
        NPCState.ChangeNPCState(NPCStates.FlyUp);
    }

}

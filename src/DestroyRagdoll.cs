/*
 * Winds down a ragdoll: Start gathers every child collider, then one timer destroys the assigned
 * ConstantForce after DestroyTimeForForce seconds and another disables all gathered colliders
 * after DestroyTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DestroyRagdoll : MonoBehaviour {

    // Use this for initialization

    public ConstantForce force;
    private List<Collider> coll;
    public float DestroyTime = 1f;
    public float DestroyTimeForForce = 0.5f;
    void Start()
    {
        coll = new List<Collider>();
        StartCoroutine(RemoveForce(DestroyTime));
        StartCoroutine(RemoveForceOnObject(DestroyTimeForForce));
        // Filling the list after starting the coroutines still works, because both wait before
        // they read it.
        GetComponentsInChildren<Collider>(coll);
		
	}
    IEnumerator RemoveForceOnObject(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(force);
    }
    IEnumerator RemoveForce(float time)
    {
        yield return new WaitForSeconds(time);
       for(int i = 0; i < coll.Count; i++)
        {
            coll[i].enabled = false;
        }
    }
}

/*
 * Counts time each frame and acts once deathtimer seconds pass. Non-wheel objects return to the
 * Projectiles pool with the timer reset for reuse. Wheel objects are destroyed, or hidden and
 * stripped of this component.
 */
using UnityEngine;
using PathologicalGames;
using System;



public class destroyMe : MonoBehaviour
{
#region Private Variables
private float timer;
#endregion

#region Public Variables
public bool wheels ;
public bool SetActive;
public float deathtimer = 10;
#endregion

void Update () {

    timer += Time.deltaTime;

    if(timer >= deathtimer){
            if ( ! wheels ){
                    timer = 0f;
                    PoolManager.Pools["Projectiles"].Despawn(transform);
            }else {
                System.GC.Collect();
                if(!SetActive){
                    Destroy(gameObject);
                }else {
                gameObject.SetActive(false);
                        // Only this component is removed, so the object stays in the scene,
                        // inactive.
                        Destroy(this);
                }
            }
        }
     }

}

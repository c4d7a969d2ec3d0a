using UnityEngine;
//attach this to soldier getting hit script
// when ever a solider die this class controls its movement after its life is 0
public class DeathMovement : MonoBehaviour {

    /// <summary>
    /// Runs once per spawned soldier; the 8 second lifetime also bounds how far it sinks in Update.
    /// </summary>
    void Start()
    {
           //after 8 seconds soldier will be automatically destroyed to save resources
	    Destroy(gameObject,8f);
	}
	
    // Update is called once per frame
	void Update ()
	{
        //solider that die move down continoiusly at fixed speed
	    transform.position += Vector3.down*Time.deltaTime;
	}
}

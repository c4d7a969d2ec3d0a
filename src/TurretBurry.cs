/*
 * When it hits an object on layer 8, turns off its collider and becomes a nearly weightless
 * rigidbody without gravity that a tiny constant force drifts slowly downward.
 */
using UnityEngine;

public class TurretBurry : MonoBehaviour {

    void OnCollisionEnter(Collision Col)
    {
        if(Col.gameObject.layer == 8)
        {
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Collider>().enabled = false;
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().mass = 0.00000001f;
            gameObject.AddComponent<ConstantForce>();
            GetComponent<ConstantForce>().force = new Vector3(0f, -0.00000001f, 0f);
        }
    }
}

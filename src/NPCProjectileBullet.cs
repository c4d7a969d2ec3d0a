using UnityEngine;

// Pooled bullet: flies to its targetObject at Speed (a Speed of 0 leaves it to its Rigidbody), deals
// BulletDamage to the unit it enters on layer LayerIndex and goes back to the "Projectiles" pool.
public class NPCProjectileBullet : MonoBehaviour
{
    public float Speed = 40f;
    public float BulletDamage;
    public string CollisionMask;
    public int LayerMaskVal;
    public int LayerIndex;
    public GameObject targetObject;
    public Collider targetCollider;

    void Update()
    {
        if (Speed > 0f && targetObject != null)
        {
            transform.LookAt(targetCollider != null ? targetCollider.bounds.center : targetObject.transform.position);
        }
        if (Speed > 0f)
        {
            transform.Translate(Vector3.forward * Speed * Time.deltaTime, Space.Self);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerIndex)
        {
            NPCBehaviour unit = other.GetComponent<NPCBehaviour>();
            if (unit != null)
            {
                unit.ReceiveDamage(BulletDamage);
            }
            PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(transform);
        }
    }
}

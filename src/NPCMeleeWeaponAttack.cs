using UnityEngine;

// Hit trigger of a melee weapon: NPCWeapon enables Col on each attack, and the first enemy it enters
// takes Damage, with a clash sound and a melee camera shake.
public class NPCMeleeWeaponAttack : MonoBehaviour
{
    public Collider Col;
    public float Damage;
    public int EnemyLayer;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == EnemyLayer)
        {
            NPCBehaviour enemy = other.GetComponent<NPCBehaviour>();
            if (enemy != null)
            {
                enemy.ReceiveDamage(Damage);
                Col.enabled = false;
                GetComponentInParent<AudioSource>().PlayOneShot(NPCManager.Instance.GetRandomClip());
                // The main menu has no battle camera to shake.
                if (CameraMovement.Instance != null)
                {
                    CameraMovement.Instance.CameraShakeMelee();
                }
            }
        }
    }
}

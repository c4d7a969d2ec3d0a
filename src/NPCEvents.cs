/*
 * Inspector-wired UnityEvent hooks for an NPC's search, attack, damage and death.
 */
using UnityEngine;
using UnityEngine.Events;

public class NPCEvents : MonoBehaviour
{
    [Header("Events")]
    public UnityEvent OnStartSearching;
    public UnityEvent OnStartAttacking;
    public UnityEvent OnRecieveDamage;
    public UnityEvent OnDead;
}

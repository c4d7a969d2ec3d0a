/*
 * Inspector-set settings for one NPC. NPCStateManager.StartNPC reads Type, Era, Tier, InAir and
 * GiantAnimationSpeed through GetBehaviouType to choose and start a state loop. The other fields
 * set flight, retreat, hit and death effects, wheels and a flame. Each NPCDead variant destroys
 * this component with a two-second delay.
 */
using UnityEngine;

public class NPCBehaviourType : MonoBehaviour
{
    public NPCTypes Type;
    public NPCEra Era;
    /// <summary>
    /// StartNPC reads this only for AirWithContinueFire units: PatrolingAttack starts
    /// FSMAirFlyAndDown, and StayInAir starts FSMAir.
    /// </summary>
    public AirForceTier Tier;
    [Header("Retreat Controls")]
    public float cooldown;

    [Header("Air Controls")]
    public Transform RetreatPoint;
    /// <summary>
    /// Default 20; how far past its target a flier retreats when no RetreatPoint is set.
    /// </summary>
    public float RetreatPointOffset = 20;
    public float rotatespeed;
    public float AttackRotateSpeed;
    public Transform LandingPoint;
    public bool InAir;
    public float retreatCoolDown = 5;
    public float moveUpTime = 2;
    public float moveDowntime = 2;


    [Header("Hit Effects")]
    public GameObject BloodEffect;
    public GameObject EffectPoint;
    public GameObject DragonHitEffectParticle;

    [Header("Dead Types")]
    public DeadType DeadEffect;
    public GameObject RagDoll;
    public GameObject ChildThrowing;
    public GameObject DeadReplacement;
    public GameObject Particle;

    [Header("Air Dead")]
    public bool ApplyTorqueOnDead;

    [Header("Car Effects")]
    public ObjectRotator[] WheelRotation;

    [Header("Flame Thrower")]
    public ParticleSystem Flame;

    public Vector3 ConstantForceDownForce;

    [Header("Giant Control")]
    public float GiantAnimationSpeed = 2f;
    public Vector3 BodyTorque = new Vector3(-1, 3, -1);
}

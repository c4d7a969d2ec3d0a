using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// The actions that NPCStateManager's FSMs call on each tick: finding, chasing and attacking a target,
/// retreating, flying up and down, taking damage and dying.
/// </summary>
public class NPCBehaviour : MonoBehaviour
{
    public NPCTeams Team;
    public int ID;
    public int CurrentAttackers;    //How many units target this one
    public NPCBehaviour TargetAI_B;
    public Transform TargetAI_T;
    public BoxCollider boxCol;
    public List<NPCBehaviour> PlaneStoppingPoint;

    [Header("Attributes")]
    public float Health;
    public float Damage;
    public float AttackRange;
    public float AttackDelay;
    public float Speed;
    public float distanceToTarget;

    static int LastID;
    NPCStateManager StateManager;
    NPCMovement Mover;
    NPCAnimator Anim;
    NPCWeapon Weapon;
    NPCBehaviourType BehaviourType;
    NPCEvents Events;
    Rigidbody Body;
    NPCBehaviour Attacking;
    float NextAttack;
    NPCStates? TimedState;
    float StateEnd;
    Vector3 RetreatTarget;
    bool ShipGone;

    public NPCBehaviourType GetBehaviouType() { return BehaviourType; }
    public NPCAnimator GetAnimator() { return Anim; }
    public NPCMovement GetNPCMovement() { return Mover; }

    /// <summary>
    /// Stats come from the meta of the unit's AttributesSetter; Speed is stored in hundredths, as the
    /// spec panel shows it.
    /// </summary>
    public void InitializeNPCBehaviour()
    {
        ID = ++LastID;
        StateManager = GetComponent<NPCStateManager>();
        Mover = GetComponent<NPCMovement>();
        Anim = GetComponent<NPCAnimator>();
        Weapon = GetComponent<NPCWeapon>();
        BehaviourType = GetComponent<NPCBehaviourType>();
        Events = GetComponent<NPCEvents>();
        Body = GetComponent<Rigidbody>();

        AttributesSetter setter = GetComponent<AttributesSetter>();
        CharacterAttribute stats = GameMeta.GetCharacterMeta(setter.characterID, setter.upgradeID).CharacterAttributes;
        Health = stats.Health;
        Damage = stats.Damage;
        AttackRange = stats.AttackRange;
        AttackDelay = stats.AttackDelay;
        Speed = stats.Speed / 100f;

        Mover.Init();
        Anim.Init();
        Weapon.Init(this);
        NPCManager.Instance.AddToNPCList(Team, this, transform);
    }

    /// <summary>
    /// A unit counts once among the attackers of its current target only.
    /// </summary>
    public void AssignAttacker(Transform target, NPCBehaviour ai)
    {
        if (Attacking == ai)
        {
            return;
        }
        if (Attacking != null)
        {
            Attacking.CurrentAttackers--;
        }
        Attacking = ai;
        ai.CurrentAttackers++;
    }

    public void LookAtCustom(float speed, Transform target)
    {
        Vector3 direction = Flat(target.position - transform.position);
        if (direction != Vector3.zero)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), speed * Time.deltaTime);
        }
    }

    #region States
    public void Idle()
    {
        Anim.UpdateAnimator(Anim.IdleState);
        // A landed plane waits on its ship until PlaneParking sends it up.
        if (IsAir() && !BehaviourType.InAir)
        {
            return;
        }
        StateManager.ChangeNPCState(NPCStates.Search);
    }

    public void Search()
    {
        // FindNearestNPC sets TargetAI_T and TargetAI_B only when it finds a target.
        if (NPCManager.Instance.FindNearestNPC(Team, transform, this, false) == null)
        {
            // Nothing left to fight: the battle is over for this unit.
            Stop();
            Anim.UpdateAnimator(Anim.IdleState);
            return;
        }
        Events.OnStartSearching.Invoke();
        Mover.StartMovement(TargetAI_T, true, false, false);
        StateManager.ChangeNPCState(NPCStates.Chase);
    }

    public void SearchAir()
    {
        Search();
    }

    public void Chase()
    {
        if (Approach())
        {
            Stop();
            StateManager.ChangeNPCState(NPCStates.Attack);
        }
    }

    // Fliers and cavalry keep their speed into the attack, so they pass through the target.
    public void ChaseAir()
    {
        if (Approach())
        {
            StateManager.ChangeNPCState(NPCStates.Attack);
        }
    }

    public void ChaseCavalry()
    {
        if (Approach())
        {
            StateManager.ChangeNPCState(NPCStates.Attack);
        }
    }

    public void ChaseCars()
    {
        if (TargetGone())
        {
            SpinWheels(false);
            return;
        }
        if (distanceToTarget <= AttackRange)
        {
            Stop();
            SpinWheels(false);
            StateManager.ChangeNPCState(NPCStates.Attack);
            return;
        }
        // The wheels drive and NPCMovement steers toward the target.
        Mover.StartMovement(TargetAI_T, true, false, false);
        SpinWheels(true);
        Anim.UpdateAnimator(Anim.ChaseState);
    }

    /// <summary>
    /// Moves sideways around the target while the weapon reloads.
    /// </summary>
    public void Strafe()
    {
        if (TargetGone())
        {
            return;
        }
        Body.velocity = Vector3.Cross(Vector3.up, Flat(TargetAI_T.position - transform.position)).normalized * Speed * 0.5f;
        Anim.UpdateAnimator(Anim.StrafeState);
        if (Time.time >= NextAttack)
        {
            Stop();
            StateManager.ChangeNPCState(NPCStates.Attack);
        }
    }

    public void Attack()
    {
        AttackAndStrafe(Anim.AttackState);
    }

    public void AttackRanged()
    {
        AttackAndStrafe(Anim.AttackState1);
    }

    public void AttackAir()
    {
        AttackAndRetreat();
    }

    public void AttackCavalry()
    {
        AttackAndRetreat();
    }

    public void AttackCars()
    {
        AttackAndRetreat();
    }

    public void RetreatForward()
    {
        if (TimedState != NPCStates.Retreat)
        {
            Vector3 point = TargetAI_B != null ? TargetAI_T.position : transform.position;
            RetreatTarget = BehaviourType.RetreatPoint != null ? BehaviourType.RetreatPoint.position : point + Flat(transform.forward).normalized * BehaviourType.RetreatPointOffset;
            RetreatTarget.y = transform.position.y;
        }
        MoveTo(RetreatTarget);
        if (Timer(BehaviourType.retreatCoolDown))
        {
            StateManager.ChangeNPCState(NPCStates.Search);
        }
    }

    /// <summary>
    /// Flies back over its landing point and goes down there, unless its ship is gone.
    /// </summary>
    public void RetreatForwardGoesDown()
    {
        if (ShipGone || BehaviourType.LandingPoint == null)
        {
            RetreatForward();
            return;
        }
        Vector3 landing = BehaviourType.LandingPoint.position;
        landing.y = transform.position.y;
        if (Vector3.Distance(transform.position, landing) > 0.5f)
        {
            MoveTo(landing);
            return;
        }
        Stop();
        StateManager.ChangeNPCState(NPCStates.FlyDown);
    }

    public void RetreatForwardCavalry()
    {
        Body.velocity = Flat(transform.forward).normalized * Speed;
        Anim.UpdateAnimator(Anim.ChaseState);
        if (Timer(BehaviourType.cooldown))
        {
            StateManager.ChangeNPCState(NPCStates.Search);
        }
    }

    public void RetreatBackward()
    {
        if (TimedState != NPCStates.Retreat)
        {
            Mover.StartMovement(TargetAI_T, false, false, false);
            SpinWheels(true);
        }
        if (Timer(BehaviourType.cooldown))
        {
            Stop();
            SpinWheels(false);
            StateManager.ChangeNPCState(NPCStates.Search);
        }
    }

    public void Fly()
    {
        if (TimedState != NPCStates.FlyUp)
        {
            Stop();
            Mover.StartMovement(transform, false, true, false);
            Anim.UpdateAnimator(Anim.ChaseState);
        }
        if (Timer(BehaviourType.moveUpTime))
        {
            Mover.StopMovement();
            BehaviourType.InAir = true;
            StateManager.ChangeNPCState(NPCStates.Search);
        }
    }

    public void FlyDown()
    {
        if (TimedState != NPCStates.FlyDown)
        {
            Mover.StartMovement(transform, false, false, true);
        }
        if (Timer(BehaviourType.moveDowntime))
        {
            Mover.StopMovement();
            BehaviourType.InAir = false;
            StateManager.ChangeNPCState(NPCStates.Idle);
        }
    }

    // Called by NPCStateManager when the ship this plane lands on is gone.
    public void ChangeRetreatType()
    {
        ShipGone = true;
    }

    public void ReceiveDamage(float amount)
    {
        Health -= amount;
        Events.OnRecieveDamage.Invoke();
        Anim.UpdateAnimator(Anim.DamageState);
        Transform hit = PoolManager.Pools["Projectiles"].Spawn(BehaviourType.BloodEffect, BehaviourType.EffectPoint.transform.position, transform.rotation);
        PoolManager.Pools["Projectiles"].Despawn(hit, 1f);
        if (Health <= 0)
        {
            StateManager.ChangeNPCState(NPCStates.Dead);
        }
    }

    public void Dead()
    {
        Die();
        StateManager.NPCDead(StateManager, this, Mover, Anim, Weapon, BehaviourType, Events);
        EndBattle();
    }

    public void DeadAir()
    {
        Die();
        StateManager.NPCDeadAirPlaneDragon(StateManager, this, Mover, Anim, Weapon, BehaviourType, Events);
        EndBattle();
    }

    public void DeadCar()
    {
        Die();
        Transform particle = PoolManager.Pools["Projectiles"].Spawn(BehaviourType.Particle, transform.position, transform.rotation);
        StateManager.NPCDeadCar(StateManager, this, Mover, Anim, Weapon, BehaviourType, Events, GetComponent<CarCreating>(), particle);
        EndBattle();
    }
    #endregion

    #region Helpers
    static Vector3 Flat(Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z);
    }

    bool IsAir()
    {
        return BehaviourType.Type == NPCTypes.AirWithContinueFire || BehaviourType.Type == NPCTypes.AirWithStaticFire;
    }

    /// <summary>
    /// Starts a timer on the first tick of the current state and tells whether it has run out.
    /// </summary>
    bool Timer(float duration)
    {
        if (TimedState != StateManager.State)
        {
            TimedState = StateManager.State;
            StateEnd = Time.time + duration;
            return false;
        }
        if (Time.time < StateEnd)
        {
            return false;
        }
        TimedState = null;
        return true;
    }

    void Stop()
    {
        Body.velocity = Vector3.zero;
        Mover.ChangeRotation(false);
        Mover.StopMovement();
    }

    void Face()
    {
        Turn(Flat(TargetAI_T.position - transform.position), BehaviourType.AttackRotateSpeed);
    }

    /// <summary>
    /// A ground unit turns at once; a flier turns at most airSpeed degrees a second, one FSM tick
    /// at a time.
    /// </summary>
    void Turn(Vector3 direction, float airSpeed)
    {
        if (direction == Vector3.zero)
        {
            return;
        }
        Quaternion look = Quaternion.LookRotation(direction);
        transform.rotation = IsAir() ? Quaternion.RotateTowards(transform.rotation, look, airSpeed * StateManager.UpdateDelay) : look;
    }

    void MoveTo(Vector3 point)
    {
        Vector3 direction = Flat(point - transform.position);
        Body.velocity = direction.magnitude > 0.5f ? direction.normalized * Speed : Vector3.zero;
        Turn(direction, BehaviourType.rotatespeed);
        Anim.UpdateAnimator(Anim.ChaseState);
    }

    void SpinWheels(bool spin)
    {
        foreach (ObjectRotator wheel in BehaviourType.WheelRotation)
        {
            wheel.enabled = spin;
        }
    }

    /// <summary>
    /// Moves toward the target at Speed, keeping height; true once it is within AttackRange.
    /// </summary>
    bool Approach()
    {
        if (TargetGone())
        {
            return false;
        }
        if (distanceToTarget <= AttackRange)
        {
            return true;
        }
        MoveTo(TargetAI_T.position);
        return false;
    }

    /// <summary>
    /// A gone target means Search; otherwise distanceToTarget is kept up to date.
    /// </summary>
    bool TargetGone()
    {
        if (TargetAI_B == null)
        {
            StateManager.ChangeNPCState(NPCStates.Search);
            return true;
        }
        distanceToTarget = Vector3.Distance(transform.position, TargetAI_T.position);
        return false;
    }

    /// <summary>
    /// A gone target means Search and one out of range means Chase.
    /// </summary>
    bool TargetInRange()
    {
        if (TargetGone())
        {
            return false;
        }
        if (distanceToTarget > AttackRange)
        {
            StateManager.ChangeNPCState(NPCStates.Chase);
            return false;
        }
        return true;
    }

    void Fire(string animation)
    {
        Anim.UpdateAnimator(animation);
        Events.OnStartAttacking.Invoke();
        Weapon.FireWeapon();
        NextAttack = Time.time + AttackDelay;
    }

    void AttackAndStrafe(string animation)
    {
        if (!TargetInRange())
        {
            return;
        }
        Stop();
        Face();
        if (Time.time >= NextAttack)
        {
            Fire(animation);
            StateManager.ChangeNPCState(NPCStates.Strafe);
        }
    }

    // Cavalry, rams and fliers hit as they pass, then retreat.
    void AttackAndRetreat()
    {
        if (!TargetInRange())
        {
            return;
        }
        if (Time.time >= NextAttack)
        {
            Fire(Anim.AttackState);
        }
        StateManager.ChangeNPCState(NPCStates.Retreat);
    }

    void Die()
    {
        NPCManager.Instance.RemoveFromNPCList(Team, this, transform);
        if (Attacking != null)
        {
            Attacking.CurrentAttackers--;
        }
        Events.OnDead.Invoke();
        Anim.UpdateAnimator(Anim.DeathState);
        Mover.MoverDead();
        DeadEffect();
    }

    /// <summary>
    /// Leaves the DeadEffect object of the unit's type; a flier's or a thrown child falls with
    /// ConstantForceDownForce and, if set, spins.
    /// </summary>
    void DeadEffect()
    {
        GameObject effect = null;
        switch (BehaviourType.DeadEffect)
        {
            case DeadType.RagDoll:
                effect = Instantiate(BehaviourType.RagDoll, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
            case DeadType.DeadReplacement:
                effect = Instantiate(BehaviourType.DeadReplacement, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
            case DeadType.ChildThrowing:
                effect = BehaviourType.ChildThrowing;
                effect.transform.parent = null;
                break;
            // A car's explosion is spawned by DeadCar, which hands it to NPCDeadCar.
            case DeadType.Particle when BehaviourType.Type != NPCTypes.Cars:
                Transform particle = PoolManager.Pools["Projectiles"].Spawn(BehaviourType.Particle, transform.position, transform.rotation);
                PoolManager.Pools["Projectiles"].Despawn(particle, 3f);
                break;
        }
        if (effect == null || !IsAir() && BehaviourType.DeadEffect != DeadType.ChildThrowing)
        {
            return;
        }
        Rigidbody fall = effect.GetComponent<Rigidbody>();
        if (fall == null)
        {
            fall = effect.AddComponent<Rigidbody>();
        }
        effect.AddComponent<ConstantForce>().force = BehaviourType.ConstantForceDownForce;
        if (BehaviourType.ApplyTorqueOnDead)
        {
            fall.AddTorque(BehaviourType.BodyTorque, ForceMode.Impulse);
        }
    }

    // The main menu's background battle never started a battle, so it has no end screen.
    void EndBattle()
    {
        if (GameManager.Instance.BattleStarted)
        {
            NPCManager.Instance.EndBattle(this);
        }
    }
    #endregion
}

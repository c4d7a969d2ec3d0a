/*
 * Runs an NPC's behaviour as a timed state machine. Start caches the NPCBehaviour, builds one
 * reusable delay, puts the object on layer 10 or 11 by team and initialises the behaviour.
 * StartBattle later picks one coroutine loop from the unit's type, era, tier or weapon. Each loop
 * calls the NPCBehaviour method that matches State once per UpdateDelay while IsAlive holds, and
 * ChangeNPCState is how State moves. The NPCDead variants end a unit by clearing IsAlive, stopping
 * the loops and destroying its components, some of them two seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class NPCStateManager : MonoBehaviour
{
    [Header("States")]
    public NPCStates State;

    /// <summary>
    /// Seconds between loop ticks. InitializeNPC reads it once into NPCUpdateDelay, so changing it
    /// later does not change the tick rate.
    /// </summary>
    public float UpdateDelay;
    /// <summary>
    /// One WaitForSeconds instance is shared by every tick of every loop, so no new wait object is
    /// made per tick.
    /// </summary>
    WaitForSeconds NPCUpdateDelay;

    NPCBehaviour NPC_Main;
    /// <summary>
    /// This is the condition of every loop. Each NPCDead variant clears it, so a running loop ends
    /// at its next check after the yield.
    /// </summary>
    public bool IsAlive = true;

    #region NPC

    void Start()
    {
        {
            // StartBattle and CheckShip both read NPC_Main, so this has to run before either of
            // them, or they hit a null reference.
            InitializeNPC();
        }

    }

    void InitializeNPC()
    {
        NPC_Main = GetComponent<NPCBehaviour>();
        NPCUpdateDelay = new WaitForSeconds(UpdateDelay);
        // The layer is assigned before InitializeNPCBehaviour runs, so the behaviour's own setup
        // already sees the team layer.
        NPCAttributes();

        NPC_Main.InitializeNPCBehaviour();

    }

    void NPCAttributes()
    {
        // Player NPC's
        if (NPCManager.Instance.IsPlayerNPC(NPC_Main.Team))
        {
            gameObject.layer = 10;
        }

        // Enemy NPC's
        else
        {
            gameObject.layer = 11;
        }
    }

    public void StartBattle()
    {

        // The state loop starts first; the box collider, if one is assigned, is then disabled, and
        // a null boxCol is simply skipped.
        StartNPC();

        if (NPC_Main.boxCol != null)
        {
            NPC_Main.boxCol.enabled = false;
        }
    }

    void StartNPC()
    {
        // An NPCTypes value without a case here starts no loop, so the unit gets no state updates
        // at all.
        switch (NPC_Main.GetBehaviouType().Type)
        {
            case NPCTypes.Melee:

                State = NPCStates.Idle;

                // Only the Giant era changes animator speed, e.g. the default GiantAnimationSpeed
                // of 2 doubles it under a ChangeSpeed multiplier.
                switch (NPC_Main.GetBehaviouType().Era)
                {
                    case NPCEra.Giant:
                        NPC_Main.GetAnimator().ChangeSpeed(NPC_Main.GetBehaviouType().GiantAnimationSpeed);
                        break;
                }

                StartCoroutine(FSMMelee());

                break;

            case NPCTypes.Ranged:

                State = NPCStates.Idle;

                StartCoroutine(FSMRanged());

                break;

            case NPCTypes.AirWithContinueFire:

                // State becomes FlyUp only when the unit is not already in the air; otherwise it
                // keeps whatever value it held before, often set in the inspector.
                if (!NPC_Main.GetBehaviouType().InAir)
                {
                    State = NPCStates.FlyUp;
                }

                // A tier other than these two starts no loop for this unit.
                switch (NPC_Main.GetBehaviouType().Tier)
                {
                    case AirForceTier.PatrolingAttack:

                        StartCoroutine(FSMAirFlyAndDown());
                        break;
                    case AirForceTier.StayInAir:

                        StartCoroutine(FSMAir());
                        break;
                }

                break;

            case NPCTypes.AirWithStaticFire:

                // Unlike the continue-fire case, this always starts in FlyUp, whatever InAir says.
                State = NPCStates.FlyUp;


                StartCoroutine(FSMAirWithStaticFire());

                break;

            case NPCTypes.Cars:

                State = NPCStates.Idle;
                // The unit needs an NPCWeapon component here. Projectile, sequencial and healer
                // weapons share FSMCarsRanged, and any other weapon kind starts no loop.
                var weapon = GetComponent<NPCWeapon>();
                if (weapon.Weapon == NPCWeapons.MELEE)
                {
                    StartCoroutine(FSMCarsMelee());

                }

                else if (weapon.Weapon == NPCWeapons.PROJECTILE)
                {
                    StartCoroutine(FSMCarsRanged());

                }

                else if (weapon.Weapon == NPCWeapons.SEQUENCIAL)
                {
                    StartCoroutine(FSMCarsRanged());

                }
                else if (weapon.Weapon == NPCWeapons.HEALER)
                {
                    StartCoroutine(FSMCarsRanged());

                }

                break;
            case NPCTypes.Ships:
                // The list is rebuilt from the behaviour assigned to each active PlaneParking
                // child, so CheckShip can notify those planes when the ship dies. Ships then run
                // the ranged loop.
                NPC_Main.PlaneStoppingPoint = new List<NPCBehaviour>();
                List<PlaneParking> parking = new List<PlaneParking>();

                GetComponentsInChildren<PlaneParking>(parking);

                for (int i = 0; i < parking.Count; i++)
                {
                    NPC_Main.PlaneStoppingPoint.Add(parking[i].PlaneToParkBehaviour);
                }

                State = NPCStates.Idle;
                StartCoroutine(FSMRanged());
                break;

            case NPCTypes.Cavalry:
                State = NPCStates.Idle;
                StartCoroutine(FSMCavalry());
                break;
        }
    }



    #endregion NPC state enum

    #region FSM

    /// <summary>
    /// Each tick dispatches on the current State. A state with no case here, such as Retreat or
    /// FlyUp, does nothing until ChangeNPCState moves it on.
    /// </summary>
    IEnumerator FSMMelee()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.Chase();
                    break;

                case NPCStates.Strafe:
                    NPC_Main.Strafe();
                    break;

                case NPCStates.Attack:
                    NPC_Main.Attack();
                    break;
                case NPCStates.Dead:
                    NPC_Main.Dead();
                    break;
            }
            // The wait comes after the dispatch, so the first tick runs at once inside
            // StartCoroutine.
            yield return NPCUpdateDelay;
        }
    }

    /// <summary>
    /// Same dispatch as FSMMelee except that Attack calls AttackRanged; Ranged and Ships units use
    /// it.
    /// </summary>
    IEnumerator FSMRanged()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.Chase();
                    break;

                case NPCStates.Strafe:
                    NPC_Main.Strafe();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackRanged();
                    break;
                case NPCStates.Dead:
                    NPC_Main.Dead();
                    break;
            }
            yield return NPCUpdateDelay;
        }
    }

    /// <summary>
    /// Adds FlyUp and Retreat to the ground states and uses the air variants for search, chase,
    /// attack and death; StayInAir units use it.
    /// </summary>
    IEnumerator FSMAir()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.FlyUp:
                    NPC_Main.Fly();
                    break;

                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.SearchAir();
                    break;

                case NPCStates.Chase:
                    NPC_Main.ChaseAir();
                    break;

                case NPCStates.Strafe:
                    NPC_Main.Strafe();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackAir();
                    break;
                case NPCStates.Dead:
                    NPC_Main.DeadAir();
                    break;
                case NPCStates.Retreat:
                    NPC_Main.RetreatForward();
                    break;
            }
            yield return NPCUpdateDelay;
        }
    }

    /// <summary>
    /// There is no Strafe case, so a cavalry unit set to Strafe stalls until its State changes.
    /// </summary>
    IEnumerator FSMCavalry()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.ChaseCavalry();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackCavalry();
                    break;
                case NPCStates.Dead:
                    NPC_Main.Dead();
                    break;
                case NPCStates.Retreat:
                    NPC_Main.RetreatForwardCavalry();
                    break;
            }
            yield return NPCUpdateDelay;
        }
    }

    /// <summary>
    /// Like FSMAir, but Retreat calls RetreatForwardGoesDown and a FlyDown state is handled,
    /// letting PatrolingAttack units descend after attacking.
    /// </summary>
    IEnumerator FSMAirFlyAndDown()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.FlyUp:
                    NPC_Main.Fly();
                    break;

                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.SearchAir();
                    break;

                case NPCStates.Chase:
                    NPC_Main.ChaseAir();
                    break;

                case NPCStates.Strafe:
                    NPC_Main.Strafe();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackAir();
                    break;
                case NPCStates.Dead:
                    NPC_Main.DeadAir();
                    break;
                case NPCStates.Retreat:
                    NPC_Main.RetreatForwardGoesDown();
                    break;
                case NPCStates.FlyDown:
                    NPC_Main.FlyDown();
                    break;
            }
            yield return NPCUpdateDelay;
        }
    }


    /// <summary>
    /// After FlyUp this uses the ground search, chase and ranged attack, while death still goes
    /// through DeadAir.
    /// </summary>
    IEnumerator FSMAirWithStaticFire()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.FlyUp:
                    NPC_Main.Fly();
                    break;

                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.Chase();
                    break;

                case NPCStates.Strafe:
                    NPC_Main.Strafe();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackRanged();
                    break;

                case NPCStates.Dead:
                    NPC_Main.DeadAir();
                    break;
            }
            yield return NPCUpdateDelay;
        }
    }

    /// <summary>
    /// Melee car loop: Retreat calls RetreatBackward and Strafe has no case.
    /// </summary>
    IEnumerator FSMCarsMelee()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.ChaseCars();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackCars();
                    break;
                case NPCStates.Dead:
                    NPC_Main.DeadCar();
                    break;
                case NPCStates.Retreat:
                    NPC_Main.RetreatBackward();
                    break;
            }
            yield return NPCUpdateDelay;
        }
    }

    void FSMCarsMeleeCheck()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.ChaseCars();
                    break;


                case NPCStates.Attack:
                    NPC_Main.AttackCars();
                    break;

                case NPCStates.Dead:
                    NPC_Main.DeadCar();
                    break;
                case NPCStates.Retreat:
                    NPC_Main.RetreatBackward();
                    break;
            }
        }
    }

    void FSMCarsRangedCheck()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.ChaseCars();
                    break;

                case NPCStates.Strafe:
                    NPC_Main.Strafe();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackRanged();
                    break;

                case NPCStates.Dead:
                    NPC_Main.DeadCar();
                    break;
            }
        }
    }
    /// <summary>
    /// Ranged car loop: Strafe is handled and Retreat has no case. Projectile, sequencial and
    /// healer car weapons use it.
    /// </summary>
    IEnumerator FSMCarsRanged()
    {
        while (IsAlive)
        {
            switch (State)
            {
                case NPCStates.Idle:
                    NPC_Main.Idle();
                    break;

                case NPCStates.Search:
                    NPC_Main.Search();
                    break;

                case NPCStates.Chase:
                    NPC_Main.ChaseCars();
                    break;

                case NPCStates.Strafe:
                    NPC_Main.Strafe();
                    break;

                case NPCStates.Attack:
                    NPC_Main.AttackRanged();
                    break;

                case NPCStates.Dead:
                    NPC_Main.DeadCar();
                    break;
            }
            yield return NPCUpdateDelay;
        }
    }
    #endregion FSM

    /// <summary>
    /// The loops read State only on their next tick, so a change can take up to UpdateDelay seconds
    /// to act, e.g. up to 0.5 s when UpdateDelay is 0.5.
    /// </summary>
    public void ChangeNPCState(NPCStates CurrentState)
    {
        if (!State.Equals(CurrentState))
        {
            State = CurrentState;
        }
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so NPC_Main can still be used by
    /// CheckShip here. Anim, behaviourType and StateManager stay alive for another two seconds.
    /// </summary>
    public void NPCDead(NPCStateManager StateManager, NPCBehaviour Behaviour, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType behaviourType, NPCEvents npcevent)
    {
        IsAlive = false;
        CheckShip();
        Destroy(Behaviour);
        Destroy(Mover);
        Destroy(Anim, 2f);
        Destroy(Weapon);
        Destroy(behaviourType, 2f);

        Destroy(npcevent);
        // Stops the running loop on this component at once instead of waiting for its next IsAlive
        // check.
        StopAllCoroutines();
        Destroy(StateManager, 2f);

        Destroy(GetComponent<CapsuleCollider>());

        // The suffix is appended on each call, so a second death call would give "(DEAD)(DEAD)".
        gameObject.name = gameObject.name + "(DEAD)";

    }

    public void NPCDeadCar(NPCStateManager StateManager, NPCBehaviour Behaviour, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType behaviourType, NPCEvents npcevent, CarCreating car, Transform particle)
    {
        IsAlive = false;
        CheckShip();
        Destroy(car);

        // The particle is despawned back to the "Projectiles" pool after 3 seconds, with
        // NPCManager.Instance.PoolManager passed as its parent.
        PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(particle, 3, NPCManager.Instance.PoolManager);

        Destroy(Behaviour);
        Destroy(Mover);
        Destroy(Anim, 2f);
        Destroy(Weapon);
        Destroy(behaviourType, 2f);

        Destroy(npcevent);
        StopAllCoroutines();
        Destroy(StateManager, 2f);

        Destroy(GetComponent<CapsuleCollider>());

        gameObject.name = gameObject.name + "(DEAD)";

    }

    /// <summary>
    /// Unlike the other two death paths, this one skips CheckShip and also removes the Rigidbody,
    /// so the body no longer takes physics.
    /// </summary>
    public void NPCDeadAirPlaneDragon(NPCStateManager StateManager, NPCBehaviour Behaviour, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType behaviourType, NPCEvents npcevent)
    {
        IsAlive = false;
        Destroy(Behaviour);
        Destroy(Mover);
        Destroy(Anim, 2f);
        Destroy(Weapon);
        Destroy(behaviourType, 2f);
        Destroy(npcevent);
        // Behaviour can still be read on this line because the Destroy above does not take effect
        // until the frame ends.
        Destroy(Behaviour.GetComponent<Rigidbody>());
        StopAllCoroutines();
        Destroy(StateManager, 2f);
        Destroy(GetComponent<CapsuleCollider>());
        gameObject.name = gameObject.name + "(DEAD)";

    }

    /// <summary>
    /// Only ship units act here, telling each plane collected in StartNPC to change its retreat
    /// type; this relies on StartNPC having filled PlaneStoppingPoint.
    /// </summary>
    void CheckShip()
    {
        if (NPC_Main.GetBehaviouType().Type == NPCTypes.Ships)
        {
            for (int i = 0; i < NPC_Main.PlaneStoppingPoint.Count; i++)
            {
                NPC_Main.PlaneStoppingPoint[i].ChangeRetreatType();
            }

        }
    }

}

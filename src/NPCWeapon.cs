/*
 * Carries out an NPC's attack once Init has bound it to its NPCBehaviour. Init picks the enemy
 * team's name and layer mask, then FireWeapon dispatches by weapon type: melee enables a child hit
 * collider for half a second, projectile spawns pooled bullets from each origin in one frame, and
 * sequential spawns them one after another with a delay. Every ranged shot aims at
 * NPC_Main.TargetAI_T, set by NPCManager's target search, and copies the target, damage and
 * collision layer into each NPCProjectileBullet. Bullets and sparks all come from the
 * "Projectiles" pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCWeapon : MonoBehaviour
{
    [Header("Projectile Properties")]
    public GameObject BulletPrefab; //NPC Projectile Bullet
    public Transform[] ProjectileOrigin; //The Object to Shoot Projectile From
    public GameObject spark;
    public Transform[] SparkOrigin; //The Object to Spawn Spark From
    public float AttackDelay = 1.0f; //Attack Delay for NPC
    [Header("Weapon Properties")]
    public NPCWeapons Weapon; //Weapon Type for AI
    /// <summary>
    /// Set by Init to the enemy team's name, which doubles as the enemy layer name.
    /// </summary>
    public string TargetMask; //Target to fire on 
    public float Force = 10f;

    public AudioClip AttackSound; //Attack Sound for NPC Weapon

    [Header("Static Projectile")]
    public bool UseStatic;
    public GameObject BulletPrefabStatic; //NPC Projectile Bullet
    public Transform[] StaticOrigin; //The Object to Shoot Projectile From
    private NPCBehaviour NPC_Main;
    private NPCProjectileBullet TempBullet;
    /// <summary>
    /// Bit mask holding only the enemy layer's bit, e.g. layer 11 gives 1 &lt;&lt; 11 = 2048; melee
    /// weapons leave it at zero.
    /// </summary>
    private int LayerIndex;
    private AudioSource Audio;
    private Transform Bullet;
    private NPCMeleeWeaponAttack MeleeAttack;
    public float DamageAmount;

    [Header("Sequencial Shooting")]
    public GameObject SequencialBulletPrefab; //NPC Projectile Bullet
    public Transform[] SequencialProjectileOrigin; //The Object to Shoot Projectile From
    public GameObject Sequencialspark;
    public Transform[] SequencialSparkOrigin; //The Object to Spawn Spark From
    public float SequencialShootingDelay = 1f;
    /// <summary>
    /// Built once in Init and reused by every yield, so later changes to SequencialShootingDelay
    /// are not seen.
    /// </summary>
    private WaitForSeconds SequencialShootingDelayRoutine;
    public float SequencialOriginOffset;
    public float OriginOffset;
    private GetLayers Layer;

    public Transform LookAtObject;
    private Quaternion rotation;
    private Quaternion sequencialrotation;

    public enum GetLayers
    {
        MyTeam = 0,
        EnemyTeam = 1,
    }

    #region MainFunction
    public void Init(NPCBehaviour Behaviour)
    {
        NPC_Main = Behaviour;
        Audio = GetComponent<AudioSource>();
        if (NPCManager.Instance.IsPlayerNPC(NPC_Main.Team))
        {
            TargetMask = "TeamB";
        }
        else
        {
            TargetMask = "TeamA";
        }

		// Damage is copied for every weapon type; the switch only adds the layer mask for ranged
		// weapons.
		this.DamageAmount = this.NPC_Main.Damage;

        switch (Weapon)
        {
			case NPCWeapons.PROJECTILE:
				this.DamageAmount = this.NPC_Main.Damage;
				LayerIndex = 1 << LayerMask.NameToLayer(TargetMask);
                break;

            case NPCWeapons.SEQUENCIAL:
                this.DamageAmount = this.NPC_Main.Damage;
                LayerIndex = 1 << LayerMask.NameToLayer(TargetMask);
                break;
        }
        MeleeAttack = GetComponentInChildren<NPCMeleeWeaponAttack>();
        SequencialShootingDelayRoutine = new WaitForSeconds(SequencialShootingDelay);
    }
    #endregion

    #region MainComponents
    /// <summary>
    /// Fixed layers: Team A is 10 and Team B is 11, any other team gives 12. Example: Team A asking
    /// for EnemyTeam gets 11.
    /// </summary>
    private int GetTeamLayer(GetLayers layervalue, NPCTeams Team)
    {
        switch (layervalue)
        {
            case GetLayers.MyTeam:
                if (Team == NPCTeams.TeamA)
                {
                    return 10;
                }
                else if (Team == NPCTeams.TeamB)
                {
                    return 11;
                }

                break;

            case GetLayers.EnemyTeam:
                if (Team == NPCTeams.TeamA)
                {
                    return 11;
                }
                else if (Team == NPCTeams.TeamB)
                {
                    return 10;
                }
                break;
        }
        return 12;
    }

    public void FireWeapon()
    {
        switch (Weapon)
        {
            case NPCWeapons.MELEE:
                FireMeleeWeapon();
                break;

            case NPCWeapons.PROJECTILE:
                FireProjectileWeapon();
                break;

            case NPCWeapons.SEQUENCIAL:
                FireProjectileWeaponSequencial();   
                break;
        }
        // The sound plays at once for every weapon type, even though sequential bullets keep
        // coming afterwards.
        Audio.PlayOneShot(AttackSound);
    }

    public void FireMeleeWeapon()
    {

        // Compares the GameObject name, so only an object named exactly "Giant" shakes the camera,
        // half a second after the swing starts.
        if (name == "Giant")
        {
            Invoke("ShakeCamera", 0.5f);
           
        }
        // Flame-thrower melee units also play their flame and turn LookAtObject's pitch toward the
        // target.
        if (NPC_Main.GetBehaviouType().Era == NPCEra.FireThrower)
        {
            NPC_Main.GetBehaviouType().Flame.Play();
            if (LookAtObject != null)
            {
                TargetOffset(LookAtObject);
            }
        }
        // The melee child's collider is on for one swing: a hit or EndMeleeSwing turns it off.
        MeleeAttack.Col.enabled = true;
        Invoke("EndMeleeSwing", 0.5f);
        // Damage and enemy layer are set in the same frame the collider is enabled, before the
        // physics step can report a hit.
        MeleeAttack.Damage = NPC_Main.Damage;
        MeleeAttack.EnemyLayer = GetTeamLayer(GetLayers.EnemyTeam,NPC_Main.Team);

       
    }
    private void ShakeCamera()
    {
        
         CameraMovement.Instance.CameraShake();
    }

    private void EndMeleeSwing()
    {
        MeleeAttack.Col.enabled = false;
    }

    public void FireProjectileWeapon()
    {
        InstantiateBullet();
        InstantiateSpark();
    }

    /// <summary>
    /// For each origin: pitch it toward the target, spawn a bullet, then give it the enemy name,
    /// mask, damage and a layer of 10 for Team A, 11 for Team B or 3 otherwise.
    /// </summary>
    private void InstantiateBullet()
    {
        if (LookAtObject != null)
        {
            TargetOffset(LookAtObject);
        }

        for (int i = 0; i < ProjectileOrigin.Length; i++)
        {
            TargetOffset(ProjectileOrigin[i]);
            Bullet = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(BulletPrefab, ProjectileOrigin[i].position, ProjectileOrigin[i].rotation);
            TempBullet = Bullet.gameObject.GetComponent<NPCProjectileBullet>();
            TempBullet.CollisionMask = TargetMask;
            TempBullet.LayerMaskVal = LayerIndex;
            TempBullet.LayerIndex = 3;
            if (TempBullet.CollisionMask == "TeamA")
            {
                TempBullet.LayerIndex = 10;
            }
            else if (TempBullet.CollisionMask == "TeamB")
            {
                TempBullet.LayerIndex = 11;
            }
            // Needs a target already chosen by NPCManager; the bullet also takes the target's
            // collider.
            Bullet.GetComponent<NPCProjectileBullet>().targetObject = NPC_Main.TargetAI_T.gameObject;
            Bullet.GetComponent<NPCProjectileBullet>().targetCollider = Bullet.GetComponent<NPCProjectileBullet>().targetObject.GetComponent<Collider>();
            // Bullets with rayshoot act at once: a ray is drawn from ChildThrowing to the target,
            // damage is applied directly and the bullet returns to the pool after half a second.
            if(Bullet.GetComponent<rayshoot>()!=null)
            {
                Bullet.GetComponent<rayshoot>().AimPoint = NPC_Main.TargetAI_T.position;
                Bullet.GetComponent<rayshoot>().StartPoint = NPC_Main.GetBehaviouType().ChildThrowing.transform.position;
                Bullet.GetComponent<rayshoot>().DrawRay();
                NPC_Main.TargetAI_B.ReceiveDamage(NPC_Main.Damage);
                PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(Bullet, 0.5f);
            }

			TempBullet.BulletDamage = this.DamageAmount;
            TempBullet = null;
        }//Final Projectile Instantiate
		
		// The static volley is not re-aimed; each bullet gets an impulse of Force along its
		// origin's forward, e.g. Force 10 adds 10 units of momentum.
		if(this.UseStatic)
		{
			for(int i = 0; i < StaticOrigin.Length; i++)
			{
				Bullet = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(BulletPrefabStatic, StaticOrigin[i].position, StaticOrigin[i].rotation);
				TempBullet = Bullet.gameObject.GetComponent<NPCProjectileBullet>();
				TempBullet.CollisionMask = TargetMask;
				TempBullet.LayerMaskVal = LayerIndex;
				TempBullet.LayerIndex = 3;
				if (TempBullet.CollisionMask == "TeamA")
				{
					TempBullet.LayerIndex = 10;
				}
				else if (TempBullet.CollisionMask == "TeamB")
				{
					TempBullet.LayerIndex = 11;
				}
				Bullet.GetComponent<NPCProjectileBullet>().targetObject = NPC_Main.TargetAI_T.gameObject;
				Bullet.GetComponent<NPCProjectileBullet>().targetCollider = Bullet.GetComponent<NPCProjectileBullet>().targetObject.GetComponent<Collider>();
				Bullet.GetComponent<Rigidbody>().AddForce(StaticOrigin[i].forward * this.Force, ForceMode.Impulse);
				TempBullet.BulletDamage = this.DamageAmount;
				TempBullet = null;
			}
		}
    }

    private void InstantiateSpark()
    {
        for (int i = 0; i < SparkOrigin.Length; i++)
        {
            Transform sparkOfbullet = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(spark, SparkOrigin[i].position, SparkOrigin[i].rotation);
            // Sparks return to the pool after 0.05 seconds.
            PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(sparkOfbullet, 0.05f);

        }
    }
    /// <summary>
    /// Aims at the target raised by OriginOffset scaled by distance / 15, e.g. OriginOffset 1 at
    /// distance 30 aims 2 units above it. Only the pitch is blended; at 60 fps the factor deltaTime
    /// * 250 is about 4.2, which Mathf.Lerp clamps to 1, so the origin snaps.
    /// </summary>
    private void TargetOffset(Transform ProjectileStartingPoint)
    {
        Vector3 Bulletpos = NPC_Main.TargetAI_T.position - ProjectileStartingPoint.position;
        rotation = Quaternion.LookRotation(Bulletpos + new Vector3(0, OriginOffset * (NPC_Main.distanceToTarget / 15f), 0));
        float step = Mathf.Lerp(ProjectileStartingPoint.rotation.eulerAngles.x, rotation.eulerAngles.x, Time.deltaTime * 250f);
        ProjectileStartingPoint.rotation = Quaternion.Euler(new Vector3(step, ProjectileStartingPoint.rotation.eulerAngles.y, ProjectileStartingPoint.rotation.eulerAngles.z));
    }


    /// <summary>
    /// Both coroutines run side by side and wait the same delay, so bullet i and spark i come out
    /// roughly together.
    /// </summary>
    public void FireProjectileWeaponSequencial()
    {
        StartCoroutine(InstantiateSequencialBullet());
        StartCoroutine(InstantiateSequencialSpark());
    }
    IEnumerator InstantiateSequencialBullet()
    {

        for (int i = 0; i < SequencialProjectileOrigin.Length; i++)
        {
            SequecnialTargetOffset(SequencialProjectileOrigin[i]);
            Bullet = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(SequencialBulletPrefab, SequencialProjectileOrigin[i].position, SequencialProjectileOrigin[i].rotation);
            TempBullet = Bullet.gameObject.GetComponent<NPCProjectileBullet>();
            TempBullet.CollisionMask = TargetMask;
            TempBullet.LayerMaskVal = LayerIndex;
            TempBullet.LayerIndex = 3;
            if (TempBullet.CollisionMask == "TeamA")
            {
                TempBullet.LayerIndex = 10;
            }
            else if (TempBullet.CollisionMask == "TeamB")
            {
                TempBullet.LayerIndex = 11;
            }
            Bullet.GetComponent<NPCProjectileBullet>().targetObject = NPC_Main.TargetAI_T.gameObject;
            Bullet.GetComponent<NPCProjectileBullet>().targetCollider = Bullet.GetComponent<NPCProjectileBullet>().targetObject.GetComponent<Collider>();

            TempBullet.BulletDamage = this.DamageAmount;
            TempBullet = null;
            // Also waits after the last bullet before the coroutine ends.
            yield return SequencialShootingDelayRoutine;
        }
    }

    IEnumerator InstantiateSequencialSpark()
    {
        for (int i = 0; i < SequencialSparkOrigin.Length; i++)
        {
            Transform sparkOfbullet = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(Sequencialspark, SequencialSparkOrigin[i].position, SequencialSparkOrigin[i].rotation);
            PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(sparkOfbullet, 0.05f);
            yield return SequencialShootingDelayRoutine;
        }

    }
    /// <summary>
    /// Unlike TargetOffset, the whole rotation is blended; Quaternion.Slerp clamps the large
    /// factor, so it usually snaps too.
    /// </summary>
    private void SequecnialTargetOffset(Transform ProjectileStartingPoint)
    {
        Vector3 Bulletpos = NPC_Main.TargetAI_T.position - ProjectileStartingPoint.position;
        rotation = Quaternion.LookRotation(Bulletpos + new Vector3(0, SequencialOriginOffset * (NPC_Main.distanceToTarget / 15f), 0));
        ProjectileStartingPoint.rotation = Quaternion.Slerp(ProjectileStartingPoint.rotation, rotation, Time.deltaTime * 250);
    }
    #endregion
}

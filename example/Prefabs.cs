// The unit and effect prefabs as the editor holds them, with blank placeholder art and sounds; the
// editor's "Create Wheel Colliders" button is pressed on each car.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds, in code, every unit and effect prefab the game uses and wires them to each other and
    /// to the character meta data. The constructor makes the shared projectile, spark, death and
    /// wreck prefabs first and then one team A unit prefab per meta character, because Basic and
    /// the type builders copy those shared prefabs into each unit. Unit picks a builder by
    /// character name: infantry and cavalry through Basic, Ram and Tank through Car, Carrier
    /// through Ship, and every other name through Flier. Army reuses Unit to lay out team B units
    /// as a level prefab.
    /// </summary>
    public class Prefabs
    {
        /// <summary>
        /// Unit prefabs keyed by character name; if a name repeats, the unit built last is kept.
        /// </summary>
        public readonly Dictionary<string, GameObject> Units = new Dictionary<string, GameObject>();
        /// <summary>
        /// Shared prefabs that the unit builders copy into units; they must be set before any unit
        /// is built.
        /// </summary>
        public GameObject Arrow, Bomb, Ray, Spark, Explosion, Blood, Ragdoll, Corpse, Wreck;

        // Builds every prefab and sets each character's Prefab in the meta asset, as the editor would.
        public Prefabs()
        {
            // Arrow is built with speed 40 and Bomb with speed 0, both through Bullet.
            Arrow = Bullet("Arrow", 40f);
            Bomb = Bullet("Bomb", 0f);
            Ray = Host.Prefab(new GameObject("Ray"));
            // The ray draws through its own LineRenderer, and its bullet component has speed 0.
            Ray.AddComponent<rayshoot>().Trail = Ray.AddComponent<LineRenderer>();
            Ray.AddComponent<NPCProjectileBullet>().Speed = 0f;
            Spark = Host.Prefab(new GameObject("Spark"));
            Spark.AddComponent<ParticleSystem>();
            // Spark gets a one-second deathtimer on destroyMe.
            Spark.AddComponent<destroyMe>().deathtimer = 1f;
            Explosion = Host.Prefab(new GameObject("Explosion"));
            Explosion.AddComponent<ParticleSystem>();
            Blood = Host.Prefab(new GameObject("Blood"));
            Blood.AddComponent<ParticleSystem>();
            Ragdoll = Host.Prefab(new GameObject("Ragdoll"));
            Ragdoll.AddComponent<Rigidbody>();
            Ragdoll.AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 2f);
            // The ragdoll is pushed down by a constant force of 5, and DestroyRagdoll is handed
            // that same ConstantForce component.
            ConstantForce push = Ragdoll.AddComponent<ConstantForce>();
            push.force = new Vector3(0f, -5f, 0f);
            Ragdoll.AddComponent<DestroyRagdoll>().force = push;
            // The ragdoll's destroyMe has wheels and SetActive on and a deathtimer of 4, longer
            // than the Spark's 1.
            destroyMe gone = Ragdoll.AddComponent<destroyMe>();
            gone.wheels = true;
            gone.SetActive = true;
            gone.deathtimer = 4f;
            Corpse = Host.Prefab(new GameObject("Corpse"));
            Corpse.AddComponent<DeathMovement>();
            // Wreck is the death replacement that Flier gives to every air unit.
            Wreck = Host.Prefab(new GameObject("Wreck"));
            Wreck.AddComponent<Rigidbody>();
            Wreck.AddComponent<BoxCollider>();
            Wreck.AddComponent<TurretBurry>();
            Wreck.AddComponent<destroyMe>().wheels = true;

            // Runs after the shared prefabs exist, since Basic copies Explosion, Blood, Arrow and
            // Spark into each unit. Each meta character gets one unit object, stored in Units and
            // also set as that character's Prefab.
            foreach (GameMetaData character in GameMeta.GetMetaList())
            {
                GameObject unit = Host.Prefab(Unit(character.CharacterName, NPCTeams.TeamA));
                Units[character.CharacterName] = unit;
                character.Prefab = unit;
            }
        }

        /// <summary>
        /// A trigger sphere of radius 0.3 with a Rigidbody, its NPCProjectileBullet set to the
        /// given speed, and DespawnItself added.
        /// </summary>
        GameObject Bullet(string name, float speed)
        {
            GameObject bullet = Host.Prefab(new GameObject(name));
            SphereCollider hit = bullet.AddComponent<SphereCollider>();
            hit.isTrigger = true;
            hit.radius = 0.3f;
            bullet.AddComponent<Rigidbody>();
            bullet.AddComponent<NPCProjectileBullet>().Speed = speed;
            bullet.AddComponent<DespawnItself>();
            return bullet;
        }

        /// <summary>
        /// The name's position in the meta list, or -1 when no character has that name, as
        /// List.FindIndex returns. This position becomes AttributesSetter.characterID.
        /// </summary>
        static int IdOf(string name)
        {
            return GameMeta.GetMetaList().FindIndex(c => c.CharacterName == name);
        }

        // A unit as its prefab is made: body, placement box, state manager, behaviour parts, a model
        // with its animator, and a melee blade or a muzzle.
        GameObject Basic(string name, NPCTeams team, NPCTypes type, NPCWeapons weapon)
        {
            GameObject unit = new GameObject(name);
            unit.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
            // The trigger box, 1 by 2 by 1 and centred 1 up like the capsule, is the one handed to
            // NPCBehaviour as boxCol.
            BoxCollider box = unit.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(1f, 2f, 1f);
            box.isTrigger = true;
            unit.AddComponent<AudioSource>();
            unit.AddComponent<AttributesSetter>().characterID = IdOf(name);
            NPCBehaviour ai = unit.AddComponent<NPCBehaviour>();
            ai.Team = team;
            ai.boxCol = box;
            unit.AddComponent<NPCStateManager>().UpdateDelay = 0.1f;
            unit.AddComponent<NPCMovement>().MoveSpeed = 3f;
            unit.AddComponent<NPCAnimator>();
            NPCWeapon gun = unit.AddComponent<NPCWeapon>();
            gun.Weapon = weapon;
            // Each unit gets a blank attack clip named after it, for example "Archer attack".
            gun.AttackSound = new AudioClip { name = name + " attack" };
            NPCBehaviourType kind = unit.AddComponent<NPCBehaviourType>();
            kind.Type = type;
            // cooldown 1.5 is the default here; Car lowers it to 1 for Ram and Tank.
            kind.cooldown = 1.5f;
            kind.retreatCoolDown = 3f;
            kind.Particle = Explosion;
            kind.BloodEffect = Blood;
            // Effect Point sits 1.2 up and is created as a child of the unit.
            kind.EffectPoint = Game.Child(unit, "Effect Point", new Vector3(0f, 1.2f, 0f));
            unit.AddComponent<NPCEvents>();
            GameObject model = Game.Child(unit, "Model", Vector3.zero);
            model.AddComponent<Animator>();
            model.AddComponent<SkinnedMeshRenderer>();
            model.AddComponent<NPCMaterial>();
            // Ram also takes this melee path, through Car.
            if (weapon == NPCWeapons.MELEE)
            {
                GameObject blade = Game.Child(unit, "Blade", new Vector3(0f, 1f, 0f));
                BoxCollider hit = blade.AddComponent<BoxCollider>();
                hit.isTrigger = true;
                // The blade trigger starts disabled. With its centre 1.5 ahead and a depth of 3,
                // it reaches from the blade's origin to 3 units in front.
                hit.enabled = false;
                hit.center = new Vector3(0f, 0f, 1.5f);
                hit.size = new Vector3(1.5f, 2f, 3f);
                blade.AddComponent<NPCMeleeWeaponAttack>().Col = hit;
            }
            else
            {
                // Every non-melee unit, including Tank, the fliers and Carrier, gets a Muzzle that
                // fires Arrow and shows Spark at the same point. Gunner swaps the bullet for Ray,
                // and Tank adds sequential barrels on top.
                Transform muzzle = Game.Child(unit, "Muzzle", new Vector3(0f, 1.5f, 0.6f)).transform;
                gun.BulletPrefab = Arrow;
                gun.ProjectileOrigin = new[] { muzzle };
                gun.spark = Spark;
                gun.SparkOrigin = new[] { muzzle };
            }
            return unit;
        }

        /// <summary>
        /// Names that are not listed, including any name missing from the meta list, fall through
        /// to Flier and become air units.
        /// </summary>
        public GameObject Unit(string name, NPCTeams team)
        {
            GameObject unit;
            NPCBehaviourType kind;
            switch (name)
            {
                case "Giant":
                case "Swordsman":
                case "Colossus":
                    unit = Basic(name, team, NPCTypes.Melee, NPCWeapons.MELEE);
                    kind = unit.GetComponent<NPCBehaviourType>();
                    // RagDoll is the melee default; Giant replaces it with the Corpse replacement
                    // below, and Colossus keeps it.
                    kind.DeadEffect = DeadType.RagDoll;
                    kind.RagDoll = Ragdoll;
                    if (name == "Giant")
                    {
                        kind.Era = NPCEra.Giant;
                        kind.DeadEffect = DeadType.DeadReplacement;
                        kind.DeadReplacement = Corpse;
                    }
                    if (name == "Colossus")
                    {
                        kind.Era = NPCEra.FireThrower;
                        GameObject flame = Game.Child(unit, "Flame", new Vector3(0f, 2f, 0.5f));
                        kind.Flame = flame.AddComponent<ParticleSystem>();
                        // The weapon's LookAtObject is the flame child, 2 up and 0.5 forward.
                        unit.GetComponent<NPCWeapon>().LookAtObject = flame.transform;
                    }
                    return unit;
                case "Archer":
                case "Gunner":
                    unit = Basic(name, team, NPCTypes.Ranged, NPCWeapons.PROJECTILE);
                    kind = unit.GetComponent<NPCBehaviourType>();
                    kind.DeadEffect = DeadType.DeadReplacement;
                    kind.DeadReplacement = Corpse;
                    // Gunner changes Basic's Arrow to Ray, throws its Muzzle as the ChildThrowing
                    // object, and dies as Particle instead of Corpse.
                    if (name == "Gunner")
                    {
                        unit.GetComponent<NPCWeapon>().BulletPrefab = Ray;
                        kind.ChildThrowing = unit.transform.Find("Muzzle").gameObject;
                        kind.DeadEffect = DeadType.Particle;
                    }
                    return unit;
                case "Knight":
                    unit = Basic(name, team, NPCTypes.Cavalry, NPCWeapons.MELEE);
                    kind = unit.GetComponent<NPCBehaviourType>();
                    kind.DeadEffect = DeadType.RagDoll;
                    kind.RagDoll = Ragdoll;
                    return unit;
                case "Ram":
                case "Tank":
                    return Car(name, team);
                case "Carrier":
                    return Ship(team);
                default:
                    return Flier(name, team);
            }
        }

        GameObject Car(string name, NPCTeams team)
        {
            // Ram fights as MELEE and Tank as SEQUENCIAL; both take the Particle death unless the
            // Tank branch replaces it.
            GameObject unit = Basic(name, team, NPCTypes.Cars, name == "Ram" ? NPCWeapons.MELEE : NPCWeapons.SEQUENCIAL);
            Rigidbody body = unit.GetComponent<Rigidbody>();
            body.mass = 20f;
            body.drag = 0.5f;
            NPCBehaviourType kind = unit.GetComponent<NPCBehaviourType>();
            kind.cooldown = 1f;
            kind.DeadEffect = DeadType.Particle;
            CarCreating car = unit.AddComponent<CarCreating>();
            car.rb = body;
            car.com = Game.Child(unit, "CenterOfMass", new Vector3(0f, 0.5f, 0f)).transform;
            // Wheel 0 and 1 sit at z +1.2 and Wheel 2 and 3 at z -1.2, with x at -1 then +1 and
            // all 0.5 up. This index order is kept in both Wheels and WheelRotation.
            Vector3[] spots = { new Vector3(-1f, 0.5f, 1.2f), new Vector3(1f, 0.5f, 1.2f), new Vector3(-1f, 0.5f, -1.2f), new Vector3(1f, 0.5f, -1.2f) };
            car.Wheels = spots.Select((spot, i) => Game.Child(unit, "Wheel " + i, spot).transform).ToArray();
            kind.WheelRotation = car.Wheels.Select(wheel => wheel.gameObject.AddComponent<ObjectRotator>()).ToArray();
            // Every wheel rotator starts disabled.
            foreach (ObjectRotator wheel in kind.WheelRotation)
            {
                wheel.enabled = false;
            }
            // Called last, once rb, com and Wheels are all set on the CarCreating.
            car.CreateWheelColliders();
            if (name == "Tank")
            {
                // The turret is thrown off when the tank dies and buries itself in the ground.
                GameObject turret = Game.Child(unit, "Turret", new Vector3(0f, 2f, 0f));
                turret.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 2f);
                turret.AddComponent<TurretBurry>();
                kind.ChildThrowing = turret;
                // The tank's death throws the turret child, pulled down with a force of 10,
                // instead of the Particle effect set above.
                kind.DeadEffect = DeadType.ChildThrowing;
                kind.ConstantForceDownForce = new Vector3(0f, -10f, 0f);
                NPCWeapon gun = unit.GetComponent<NPCWeapon>();
                // Two barrels, 0.6 apart on the turret, serve as both projectile and spark
                // origins, with SequencialShootingDelay 0.3.
                Transform[] barrels = { Game.Child(turret, "Barrel L", new Vector3(-0.3f, 0f, 1.2f)).transform, Game.Child(turret, "Barrel R", new Vector3(0.3f, 0f, 1.2f)).transform };
                gun.SequencialBulletPrefab = Arrow;
                gun.SequencialProjectileOrigin = barrels;
                gun.Sequencialspark = Spark;
                gun.SequencialSparkOrigin = barrels;
                gun.SequencialShootingDelay = 0.3f;
            }
            return unit;
        }

        GameObject Flier(string name, NPCTeams team)
        {
            // Bomber uses AirWithStaticFire; every other flier uses AirWithContinueFire.
            GameObject unit = Basic(name, team, name == "Bomber" ? NPCTypes.AirWithStaticFire : NPCTypes.AirWithContinueFire, NPCWeapons.PROJECTILE);
            NPCBehaviourType kind = unit.GetComponent<NPCBehaviourType>();
            // Fighter gets PatrolingAttack; all other fliers use StayInAir.
            kind.Tier = name == "Fighter" ? AirForceTier.PatrolingAttack : AirForceTier.StayInAir;
            kind.DeadEffect = DeadType.DeadReplacement;
            kind.DeadReplacement = Wreck;
            // A dying flier is replaced by the Wreck prefab, pulled down with a force of 20 and
            // given torque.
            kind.ConstantForceDownForce = new Vector3(0f, -20f, 0f);
            kind.ApplyTorqueOnDead = true;
            kind.rotatespeed = 180f;
            kind.AttackRotateSpeed = 360f;
            if (name == "Helicopter")
            {
                // Helicopter alone gets a retreat point, 20 units ahead.
                kind.RetreatPoint = Game.Child(unit, "Retreat Point", new Vector3(0f, 0f, 20f)).transform;
            }
            if (name == "Bomber")
            {
                NPCWeapon gun = unit.GetComponent<NPCWeapon>();
                gun.UseStatic = true;
                gun.BulletPrefabStatic = Bomb;
                Transform hatch = Game.Child(unit, "Hatch", new Vector3(0f, 0.5f, 0f)).transform;
                // The hatch is tilted 30 degrees about x and is the only StaticOrigin for the
                // bombs.
                hatch.localRotation = Quaternion.Euler(30f, 0f, 0f);
                gun.StaticOrigin = new[] { hatch };
            }
            return unit;
        }

        // The carrier holds its fighter parked on its deck, over the PlaneParking trigger.
        GameObject Ship(NPCTeams team)
        {
            // The carrier's Rigidbody mass is set to 100, against 20 for cars.
            GameObject ship = Basic("Carrier", team, NPCTypes.Ships, NPCWeapons.PROJECTILE);
            ship.GetComponent<Rigidbody>().mass = 100f;
            ship.GetComponent<NPCBehaviourType>().DeadEffect = DeadType.Particle;
            GameObject deck = Game.Child(ship, "Parking", new Vector3(0f, 0.5f, -3f));
            BoxCollider spot = deck.AddComponent<BoxCollider>();
            spot.isTrigger = true;
            spot.size = new Vector3(3f, 2f, 3f);
            // The fighter is a child of the ship, not a separate entry in Units. Parented without
            // keeping its world position, it sits at local z -3, the deck's x and z. The deck
            // trigger spans y -0.5 to 1.5 in ship space, so the plane at y 0 starts inside it.
            GameObject plane = Flier("Fighter", team);
            plane.transform.SetParent(ship.transform, false);
            plane.transform.localPosition = new Vector3(0f, 0f, -3f);
            plane.GetComponent<NPCBehaviourType>().LandingPoint = deck.transform;
            PlaneParking parking = deck.AddComponent<PlaneParking>();
            parking.PlaneToPark = plane.transform;
            parking.PlaneToParkBehaviour = plane.GetComponent<NPCBehaviour>();
            return ship;
        }

        // A team B army as a level prefab: the named units in a row on grid B's side.
        public GameObject Army(string name, params string[] units)
        {
            GameObject army = Host.Prefab(new GameObject(name));
            for (int i = 0; i < units.Length; i++)
            {
                GameObject unit = Unit(units[i], NPCTeams.TeamB);
                unit.transform.SetParent(army.transform, false);
                // Four units per row: x is -4, -1.5, 1, 3.5 for i % 4 equal to 0 to 3, and each
                // further four moves z back by 3. For example, i = 5 goes to (-1.5, 0, 25).
                unit.transform.localPosition = new Vector3(-4f + 2.5f * (i % 4), 0f, 22f + 3f * (i / 4));
                // Each unit is turned 180 degrees about y, so it faces along -z.
                unit.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
            return army;
        }
    }
}

public enum NPCTeams { TeamA, TeamB }

public enum NPCStates { Idle, Search, Chase, Strafe, Attack, Dead, FlyUp, FlyDown, Retreat }

// Picks the FSM that NPCStateManager runs for a unit.
public enum NPCTypes { Melee, Ranged, Cavalry, Cars, Ships, AirWithContinueFire, AirWithStaticFire }

public enum NPCEra { Normal, Giant, FireThrower }

public enum AirForceTier { StayInAir, PatrolingAttack }

// What is left of a unit when it dies: the matching "Dead Types" object of its NPCBehaviourType.
public enum DeadType { RagDoll, ChildThrowing, DeadReplacement, Particle }

public enum NPCWeapons { MELEE, PROJECTILE, SEQUENCIAL, HEALER }

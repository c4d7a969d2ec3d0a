/*
 * Pairs an NPCBehaviour with its Transform in a serializable record.
 */
using System;
using UnityEngine;

[Serializable]
public class NPCs {

	public NPCBehaviour AI;
	public Transform AITransform;

	public NPCs(NPCBehaviour ai, Transform t) {
		AI = ai;
		AITransform = t;
	}
}

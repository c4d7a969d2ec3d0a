/*
 * Caches the NPCBehaviour on this object or a parent at Start.
 */
using UnityEngine;

public class NPCMaterial : MonoBehaviour
{
    NPCBehaviour NPC_Main;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        NPC_Main = GetComponentInParent<NPCBehaviour>();
    }
}

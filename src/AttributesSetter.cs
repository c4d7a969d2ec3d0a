using UnityEngine;

// Which character and upgrade a unit is; NPCBehaviour takes its stats from GameMeta for these ids.
public class AttributesSetter : MonoBehaviour
{
    public int characterID;
    public int upgradeID;
}

using UnityEngine;
using PathologicalGames;

/// <summary>
/// This is extremely simple. Change the colors of the particles systems. Please make sure you put your particle systems and change the colors of them.
/// </summary>

using System;

/// <summary>
/// Runs in edit mode as well, so gradient edits show in the editor without entering play mode.
/// </summary>
[ExecuteInEditMode]

public class particleColorChanger : MonoBehaviour {
    public colorChange[] colorChangeList;
    [Serializable]
    public class colorChange
    {
        public string Name;
        public ParticleSystem[] colored_ParticleSystem;
        public Gradient customer_Gradient;
    }

    void Update()
    {
        for (int i = 0; i < colorChangeList.Length; i++)
        {
            for (int x = 0; x < colorChangeList[i].colored_ParticleSystem.Length; x++)
            {
                // The module struct refers back to its particle system, so setting color on this
                // copy still changes the system.
                var col = colorChangeList[i].colored_ParticleSystem[x].colorOverLifetime;
                col.color = colorChangeList[i].customer_Gradient;
            }
        }
    }
}

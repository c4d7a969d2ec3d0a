/*
 * Sets a LineRenderer's two points to StartPoint and AimPoint when DrawRay is called.
 */
using UnityEngine;

public class rayshoot : MonoBehaviour {
    public LineRenderer Trail;
    public Vector3 StartPoint;
    public Vector3 AimPoint;
    public void DrawRay()
    {
        Trail.SetPosition(0,StartPoint);
        Trail.SetPosition(1, AimPoint);
    }
}

using UnityEngine;

// Spins a car's wheel while it is enabled; NPCBehaviour enables it while the car drives.
public class ObjectRotator : MonoBehaviour
{
    public Vector3 RotationSpeed = new Vector3(360f, 0f, 0f);

    void Update()
    {
        transform.Rotate(RotationSpeed * Time.deltaTime, Space.Self);
    }
}

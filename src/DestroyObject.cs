/*
 * Lets UI events or other code destroy this object by calling DestroyItself.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    public void DestroyItself()
    {
        Destroy(gameObject);
    }
}

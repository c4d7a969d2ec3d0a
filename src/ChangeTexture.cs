using UnityEngine;

/// <summary>
/// Has no behaviour; Start is empty.
/// </summary>
public class ChangeTexture : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}

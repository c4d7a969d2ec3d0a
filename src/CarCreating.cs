/*
 * Builds one WheelCollider per wheel transform under a child object named "Wheels", emptying that
 * child if it already exists, and each physics step moves the rigidbody's center of mass to a
 * marker transform. The colliders are stored in the same order as Wheels, and all of them get the
 * same fixed suspension settings.
 */
using UnityEngine;

public class CarCreating : MonoBehaviour {

	public Rigidbody rb;
	public Transform com;

	[Header ("Wheel Transform")]
	public Transform[] Wheels;

	[Header ("Wheel Collider")]
	public WheelCollider[] WheelCollider;

	private GameObject WheelColliderParent;
	private bool trigger;

	public void CreateWheelColliders() {

		// The array is resized to match Wheels, so index i in both arrays refers to the same
		// wheel.
		WheelCollider = new WheelCollider[Wheels.Length];

		for (int i = transform.childCount - 1; i >= 0; i--) {

			if (transform.GetChild(i).name == "Wheels") {

				trigger = false;
				WheelColliderParent = transform.GetChild(i).gameObject;

				// Counting down lets each child be destroyed without shifting the indices still to
				// be visited.
				for(int j = WheelColliderParent.transform.childCount - 1; j >= 0; j--) {
					DestroyImmediate (WheelColliderParent.transform.GetChild(j).gameObject, true);
				}
				break;
			}
			trigger = true;
		}

		if (trigger) {

			WheelColliderParent = new GameObject ();
			WheelColliderParent.transform.parent = transform;
			WheelColliderParent.transform.position =  Vector3.zero ;
			WheelColliderParent.name = "Wheels";
		}

		for (int i = 0; i < Wheels.Length; i++) {

			GameObject child = new GameObject ();

			child.transform.parent = WheelColliderParent.transform;
			child.transform.position = Wheels[i].transform.position;
			child.transform.localScale = Wheels [i].transform.localScale;
			child.name = Wheels [i].name;

			child.AddComponent<WheelCollider> ();
			WheelCollider [i] = child.GetComponent<WheelCollider> ();
			UpdateWheelColliderInfo (WheelCollider[i]);
		}
	}

	void UpdateWheelColliderInfo(WheelCollider col) {
		col.mass = 50f;
		col.radius = 4.5f;
		col.wheelDampingRate = 5f;
		col.suspensionDistance = 4.5f;
		col.center = new Vector3(0f, 2.2f, 0f);
		JointSpring spring = new JointSpring ();
		spring.spring = 35000f;
		spring.damper = 3000f;
		spring.targetPosition = 0.5f;
		col.suspensionSpring = spring;
	}

	public void FixedUpdate() {
		if (rb != null) {
			// centerOfMass is local to the body, so the marker's world position is converted on
			// every step.
			rb.centerOfMass = transform.InverseTransformPoint(com.position);
		}
	}
}

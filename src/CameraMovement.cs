/*
 * Drives a free-flying camera. For 5 seconds it eases toward StartPos, then damped input moves it
 * inside a limit box and turns it. Two separate shake modes jitter its local position around a
 * saved point until their timers run out. A special move slides it to Destination and then
 * restarts the ease to StartPos. Instance keeps the first component that woke.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class CameraMovement : MonoBehaviour {
	public float MoveSpeed = 1;
	public float RotateSpeed = 1;
	public float DampTime = 3;
	private float MoveX;
	private float MoveY;
	private float tempMoveX;
	private float tempMoveY;
	private float LookX;
	private float LookY;
	private float tempLookX;
	private float tempLookY;
	public float xMinLimit;
	public float xMaxLimit;
	public float yMinLimit;
	public float yMaxLimit;
	public float zMinLimit;
	public float zMaxLimit;
	public Transform Parent;

	[Space(5)]
	[Header("Shaking Melee")]
	public bool shaketrueMelee = false;
	public float shakeDurationMelee = 0f;
	public float shakeAmountMelee = 0.7f;
	public float decreaseFactorMelee = 1.0f;

	[Space(5)]
	[Header("Shaking Blast")]
	public bool shaketrue = false;
	public float shakeDuration = 0f;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	Transform Self;
	[SerializeField]
	bool Initialized = false;
	public Transform StartPos;

	[Header("Special Cam Position")]
	public Transform Destination;
	bool SpecialMove;

	public float speedtimeSpecial = 0.75f;
	float TimeDelaySpecial;
	public float TimeToReachStartSpecial = 6f;
	private Vector3 originalPos;
	float TimeDelay;

	public static CameraMovement Instance { get; private set; }

	void Awake() {
		// A later copy returns here, so Instance keeps pointing at the first one.
		if (Instance != null) return;
		Instance = this;
	}

	void Start () {
		Self = GetComponent<Transform>();
	}

	void Update () {
		if(!Initialized)
		{
			// A lerp factor of 2*deltaTime closes a fraction of the gap each frame, about 3.3% at
			// 60 fps. The 5 seconds approach StartPos but need not land on it exactly.
			if(TimeDelay < 5)
			{
				TimeDelay += Time.deltaTime;
				Self.position = Vector3.Lerp(Self.position, StartPos.position, 2* Time.deltaTime);
				Self.rotation = Quaternion.Lerp(Self.rotation, StartPos.rotation, 2* Time.deltaTime);
			}
			else if(TimeDelay >= 5)
			{
				Initialized = true;
			}
		}
		if (shaketrue) {
			if (shakeDuration > 0) {
				transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
				shakeDuration -= Time.deltaTime * decreaseFactor;
			} else {
				// With the default shakeDuration of 0, the first call only sets the timer to 1 and
				// ends at once. Later calls shake for 1/decreaseFactor seconds, for example 1
				// second at a factor of 1.
				shakeDuration = 1f;
				transform.localPosition = originalPos;
				shaketrue = false;
			}
		}
		if (shaketrueMelee) {
			if (shakeDurationMelee > 0) {
				transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmountMelee;
				shakeDurationMelee -= Time.deltaTime * decreaseFactorMelee;
			} else {
				shakeDurationMelee = 1f;
				transform.localPosition = originalPos;
				shaketrueMelee = false;
			}
		}
		// Input is read every frame but applied only once Initialized is true. Vertical 1 feeds
		// MoveX, which MoveCamera applies on the local z axis.
		tempMoveX = CrossPlatformInputManager.GetAxis ("Vertical 1")*MoveSpeed;
		tempMoveY = CrossPlatformInputManager.GetAxis ("Horizontal 1")*MoveSpeed;
		tempLookX = CrossPlatformInputManager.GetAxis ("Mouse X")*RotateSpeed;
		tempLookY = CrossPlatformInputManager.GetAxis ("Mouse Y")*RotateSpeed;

		if(SpecialMove)
		{
			if(TimeDelaySpecial < TimeToReachStartSpecial)
			{
				TimeDelaySpecial += Time.deltaTime;
				Self.position = Vector3.Slerp(Self.position, Destination.position, speedtimeSpecial * Time.deltaTime);
				Self.rotation = Quaternion.Slerp(Self.rotation, Destination.rotation, speedtimeSpecial * Time.deltaTime);
			}
			else if(TimeDelaySpecial >= TimeToReachStartSpecial)
			{
				SpecialMove = false;
				TimeDelaySpecial = 0;
				// Clearing Initialized and TimeDelay sends the camera back through the 5-second
				// ease to StartPos.
				Initialized = false;
				TimeDelay = 0;
			}
		}

		if(Initialized)
		{
			// Each value moves DampTime*deltaTime of the way to the raw input, for example 5% per
			// frame at DampTime 3 and 60 fps.
			MoveX = Mathf.Lerp(MoveX, tempMoveX, DampTime*Time.deltaTime);
			MoveY = Mathf.Lerp(MoveY, tempMoveY, DampTime*Time.deltaTime);
			LookX = Mathf.Lerp(LookX, tempLookX, DampTime*Time.deltaTime);
			LookY = Mathf.Lerp(LookY, tempLookY, DampTime*Time.deltaTime);

			MoveCamera (MoveX, MoveY);
			RotateCamera (LookX, LookY);
		}
		// Saved only while no shake runs, so a shake offsets from where the camera stood and
		// returns there.
		if (!shaketrue && !shaketrueMelee) {
			originalPos = Self.localPosition;
		}
	}

	void MoveCamera(float x, float y)
	{
		// The clamp runs after the local move, so input that pushes outward still leaves the
		// camera inside the box.
		Self.Translate ((y * Time.deltaTime), 0, (x * Time.deltaTime), Space.Self);   //forward right if x is z and y is x
		Self.position = new Vector3(Mathf.Clamp(Self.position.x, xMinLimit, xMaxLimit), Mathf.Clamp(Self.position.y, yMinLimit, yMaxLimit), Mathf.Clamp(Self.position.z, zMinLimit, zMaxLimit));
	}

	void RotateCamera(float x, float y)
	{
		// Yaw turns around world up and pitch around local right, so turning keeps the horizon
		// level.
		Self.Rotate(0, x * Time.deltaTime, 0, Space.World);
		Self.Rotate(-y * Time.deltaTime, 0 , 0, Space.Self);
	}

	public void CameraShake()
	{
		shaketrue = true;
	}

	public void CameraShakeMelee()
	{
		shaketrueMelee = true;
	}

}

/*
 * Moves a placement camera through timed glides and then joystick control. After startDelay it
 * glides toward StartPos, and ChangeCameraToSStart glides it to PlayTimeCam the same way.
 * ChangeCameraToSpecial glides it to Destination, then repeats the StartPos glide with a 9-second
 * limit. Input pans and pushes the camera only while no special glide runs and Initialized and
 * PlayCam are both true.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlacementCamera : MonoBehaviour {
	public float startDelay = 1.0f;
	public float MoveSpeed = 1;
	public float RotateSpeed = 1;
	public float DampTime = 1;
	private float MoveX;
	private float MoveY;
	private float tempMoveX;
	private float tempMoveY;
    private float tempForwardX;
    private float ForwardX;
    /// <summary>
    /// Starts true, so input moves the camera at once, but the joystick group stays hidden until a
    /// glide finishes and sets showjoystick.
    /// </summary>
    bool Initialized = true;
    private Vector3 Velocity = Vector3.zero;
    private float yVelocity;
	Transform Self;
	public float xMinLimit;
	public float xMaxLimit;
	public float yMinLimit;
	public float yMaxLimit;
	public float zMinLimit;
	public float zMaxLimit;
	public Transform StartPos;
	float TimeDelay;
    public float speedtime = 0.75f;
    public float TimeToReachStart = 6f;
	public CanvasGroup Group;
	bool showjoystick;
	[Header("Special Cam Position")]
	public Transform Destination;
	bool SpecialMove;
	public float speedtimeSpecial = 0.75f;
	float TimeDelaySpecial;
	public float TimeToReachStartSpecial = 6f;

	public Transform PlayTimeCam;
	bool PlayCam = true;

    public static PlacementCamera Instance { get; private set; }

    void Awake() {
        if (Instance != null) return;
        Instance = this;
    }

    void Start () {
		Self = GetComponent<Transform>();
		Invoke ("ChangeBool", startDelay);
	}

	void ChangeBool(){
		Initialized = false;
	}

	void Update () {
        // The StartPos and PlayTimeCam glides share TimeDelay, and each resets it to 0 when it
        // finishes.
        if (!Initialized)
        {
            if (TimeDelay < TimeToReachStart)
            {
                TimeDelay += Time.deltaTime;
                Self.position = Vector3.Slerp(Self.position, StartPos.position, speedtime * Time.deltaTime);
                Self.rotation = Quaternion.Slerp(Self.rotation, StartPos.rotation, speedtime * Time.deltaTime);
            }
            else if (TimeDelay >= TimeToReachStart)
            {
                Initialized = true;
				showjoystick = true;
                TimeDelay = 0;
            }
        }

		if (!PlayCam)
		{
			if (TimeDelay < TimeToReachStart)
			{
				TimeDelay += Time.deltaTime;
				Self.position = Vector3.Slerp(Self.position, PlayTimeCam.position, speedtime * Time.deltaTime);
				Self.rotation = Quaternion.Slerp(Self.rotation, PlayTimeCam.rotation, speedtime * Time.deltaTime);
			}
			else if (TimeDelay >= TimeToReachStart)
			{
				PlayCam = true;
				showjoystick = true;
				TimeDelay = 0;
			}
		}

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
				Initialized = false;
				// Setting 9 here lengthens this StartPos glide and every later glide that reads
				// TimeToReachStart.
				TimeToReachStart = 9;
			}
		}
        else if (Initialized && PlayCam)
        {
			if(showjoystick){
				Group.alpha = 1;
				Group.interactable = true;
				Group.blocksRaycasts = true;
			}
            tempMoveX = CrossPlatformInputManager.GetAxis("Vertical"); 
            tempMoveY = CrossPlatformInputManager.GetAxis("Horizontal"); 
            // The smoothing time is DampTime*deltaTime, about 1/60 s at 60 fps, so MoveX follows
            // the negated axis almost at once. The values are negated and passed swapped, so
            // MoveCamera ends up adding Horizontal to world x and Vertical to world z.
            MoveX = Mathf.SmoothDamp(MoveX, -tempMoveX, ref Velocity.x, DampTime * Time.deltaTime);
            MoveY = Mathf.SmoothDamp(MoveY, -tempMoveY, ref yVelocity, DampTime * Time.deltaTime);



            MoveCamera(MoveY, MoveX);



            tempForwardX = CrossPlatformInputManager.GetAxis("Vertical 3") * MoveSpeed;
            ForwardX = Mathf.Lerp(ForwardX, tempForwardX, DampTime * Time.deltaTime);
            MoveForward(ForwardX);
        }
    }

	void MoveCamera(float x, float y)
	{
        // Lerps toward a point offset by the input, covering MoveSpeed*deltaTime of that offset
        // per frame, and then clamps each axis.
        Self.position = Vector3.Lerp(Self.position, new Vector3((Self.transform.position.x - x), Self.position.y, (Self.transform.position.z - y)), MoveSpeed * Time.deltaTime);
        Self.position = new Vector3(Mathf.Clamp(Self.position.x, xMinLimit, xMaxLimit), Mathf.Clamp(Self.position.y, yMinLimit, yMaxLimit), Mathf.Clamp(Self.position.z, zMinLimit, zMaxLimit));
    }

    void MoveForward(float x)
    {
        // This runs after the clamp, so a forward push can leave the box until the next pan clamps
        // it.
        Self.Translate(0f, 0f, (x * Time.deltaTime), Space.Self);   //forward right if x is z and y is x
    }

    public void ChangeCameraToSpecial()
    {
        SpecialMove = true;
    }

	public void ChangeCameraToSStart()
	{
		PlayCam = false;
	}
}

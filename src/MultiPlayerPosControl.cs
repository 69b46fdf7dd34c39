using UnityEngine;

/// <summary>
/// The networked state of a car. The own car writes its pose, velocity, steering, braking and
/// horn/headlights; the opponent's car (onLineCar) reads them and glides toward the received pose.
/// </summary>
public class MultiPlayerPosControl : MonoBehaviour, IPunObservable {

	// Smoothing of position and rotation per second (the sliders give 0..20).
	public float koff = 10;
	public float koff2 = 10;
	public bool isReadyInterior;
	public Vector3 currentVelocity;
	public float steering;
	public bool isBraking;
	public int HornOrHeadLights;
	// False until a pose is received, so a car just put on the start line stays there.
	public bool isReceived;

	private Vector3 correctPos;
	private Quaternion correctRot;
	private MobileCarController mb;

	void Awake()
	{
		mb = GetComponent<MobileCarController>();
	}

	// In order: position, rotation, velocity (Vector3, Quaternion, Vector3), steering (float), braking (bool), HornOrHeadLights (int).
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			correctPos = transform.position;
			correctRot = transform.rotation;
			currentVelocity = GetComponent<Rigidbody>().velocity;
			steering = mb.steerInput;
			isBraking = mb.brakeKey;
			HornOrHeadLights = mb.HornOrHeadLights;
		}
		else
		{
			isReceived = true;
		}
		stream.Serialize(ref correctPos);
		stream.Serialize(ref correctRot);
		stream.Serialize(ref currentVelocity);
		stream.Serialize(ref steering);
		stream.Serialize(ref isBraking);
		stream.Serialize(ref HornOrHeadLights);
	}

	void Update()
	{
		if (mb.onLineCar && isReceived)
		{
			// The received pose goes on with the received velocity until the next update.
			correctPos += currentVelocity * Time.deltaTime;
			transform.position = Vector3.Lerp(transform.position + currentVelocity * Time.deltaTime, correctPos, Time.deltaTime * koff);
			transform.rotation = Quaternion.Slerp(transform.rotation, correctRot, Time.deltaTime * koff2);
		}
	}

	// Sent by the opponent's car: index 0 its state (1 rolling to the line), index 1 ready at the line.
	[PunRPC]
	public void SendValue(int index, int value)
	{
		if (index == 0)
		{
			Values.stateOfMultiRaceCar2 = value;
		}
		else if (index == 1)
		{
			Values.isReadyMultRaceCar2 = value == 1;
		}
	}
}

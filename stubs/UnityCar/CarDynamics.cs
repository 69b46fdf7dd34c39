// Stand-in for the UnityCar vehicle package: car set-up components (controller choice, centre of mass, axles, wheels, sounds); data only.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
	public Transform centerOfMass;
	public float airDensity = 1.2f;
	public Skidmarks skidmarks;

	void Awake()
	{
		if (!centerOfMass)
			centerOfMass = transform.FindChild("COG");
	}

	// "mobile" or "mouse" enables that controller and disables the other; "external" (the online car, the parked cars:
	// input from outside the touch HUD) keeps the mobile one running as well; "axis" disables both.
	public void SetController(string controller)
	{
		MobileCarController mobile = GetComponent<MobileCarController>();
		MouseCarController mouse = GetComponent<MouseCarController>();
		if (mobile)
			mobile.enabled = controller == "mobile" || controller == "external";
		if (mouse)
			mouse.enabled = controller == "mouse";
	}

	public void SetCenterOfMass(Vector3 localPosition)
	{
		if (!centerOfMass)
			centerOfMass = transform.FindChild("COG");
		centerOfMass.localPosition = localPosition;
	}

	public void SetWheelsParams()
	{
		Axles axles = GetComponent<Axles>();
		foreach (Axle axle in new[] { axles.frontAxle, axles.rearAxle })
			foreach (Wheel wheel in axle.wheels)
				wheel.forwardGripFactor = axle.forwardGripFactor;
	}
}

public class Axles : MonoBehaviour
{
	public Axle frontAxle = new Axle();
	public Axle rearAxle = new Axle();
}

[System.Serializable]
public class Axle
{
	public Wheel leftWheel, rightWheel;
	public float forwardGripFactor = 1, sidewaysGripFactor = 1, suspensionTravel = 0.2f, suspensionRate = 20000, camber;
	public float brakeFrictionTorque = 1500, handbrakeFrictionTorque = 1000;
	public Wheel[] wheels { get { return new Wheel[] { leftWheel, rightWheel }; } }
}

public class Wheel : MonoBehaviour
{
	public float radius = 0.34f, rimRadius = 0.25f, width = 0.2f, forwardGripFactor = 1;
	public Transform modelTransform;
	public GameObject model;
}

public class SoundController : MonoBehaviour
{
	public AudioClip engineThrottle, engineNoThrottle, skid, shiftTrigger, scrapeNoise, ABSTrigger, wind, brakeNoise;
	public AudioClip rollingNoiseGrass, rollingNoiseOffroad, rollingNoiseSand;
	public float engineThrottleVolume = 1, engineNoThrottleVolume = 1, skidVolume = 1, skidPitchFactor = 1;
}

public class Skidmarks : MonoBehaviour
{
}

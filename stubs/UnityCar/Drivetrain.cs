// Stand-in for the UnityCar vehicle package: engine and gearbox figures, automatic shifting, speed and rpm.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	public enum Transmissions { RWD, FWD, AWD }
	public Transmissions transmission = Transmissions.RWD;
	public int gear = 1;
	public float[] gearRatios = { -2.9f, 0, 2.9f, 2.1f, 1.6f, 1.25f, 1.0f, 0.8f };
	public float finalDriveRatio = 3.4f;
	public bool automatic = true, autoReverse = true, autoClutch = true, canStall;
	public float velo, rpm;
	public float maxPower = 300, maxPowerRPM = 6000, maxTorque = 400, maxTorqueRPM = 4500, maxRPM = 7000, shiftUpRPM = 6500;
	public float maxNetPowerRPM = 6000, originalMaxPower, externalMultiplier = 1, EngineMass, sizeWheelScale = 1;
	public float shiftTime = 0.2f, engineInertia = 0.3f, revLimiterTime = 0.1f;
	public Collider col;
	const float idleRPM = 900;
	float engineRPM, shiftTimer;
	Rigidbody body;

	void Awake()
	{
		if (originalMaxPower == 0)
			originalMaxPower = maxPower;
		if (!col)
		{
			Collider[] c = GetComponentsInChildren<Collider>();
			if (c.Length > 0)
				col = c[0];
		}
	}

	void FixedUpdate()
	{
		Measure();
	}

	// The car's forward direction on the ground plane.
	public Vector3 Heading()
	{
		Vector3 f = transform.forward;
		f.y = 0;
		return f.normalized;
	}

	// velo (m/s along the heading) and rpm from the wheels through the gear; returns velo.
	public float Measure()
	{
		if (!body)
			body = GetComponent<Rigidbody>();
		velo = Vector3.Dot(body.velocity, Heading());
		engineRPM = velo / (0.34f * sizeWheelScale) * gearRatios[gear] * finalDriveRatio * 9.549f;
		rpm = Mathf.Clamp(engineRPM, idleRPM, maxRPM);
		return velo;
	}

	// Shifts when automatic, then gives the drive force (N, negative in reverse). No drive in neutral, with
	// the clutch down, while shifting or at the rev limit.
	public float Drive(float throttle, float clutch)
	{
		shiftTimer -= Time.deltaTime;
		if (automatic && shiftTimer <= 0)
		{
			if (gear == 1 && throttle > 0 && gearRatios[2] != 0)
				gear = 2;
			else if (gear >= 2 && rpm >= shiftUpRPM && gear + 1 < gearRatios.Length && gearRatios[gear + 1] != 0)
				Shift(gear + 1);
			else if (gear > 2 && rpm < shiftUpRPM * 0.45f)
				Shift(gear - 1);
		}
		float ratio = gearRatios[gear] * finalDriveRatio;
		if (ratio == 0 || clutch >= 1 || shiftTimer > 0 || engineRPM >= maxRPM)
			return 0;
		// Power curve x + x^2 - x^3 of the rpm over maxPowerRPM (maxPower at 1), torque capped at maxTorque.
		float x = rpm / maxPowerRPM;
		float torque = Mathf.Min(maxTorque, maxPower * 745.7f * Mathf.Max(0, x + x * x - x * x * x) / (rpm * 0.1047f));
		return throttle * (1 - clutch) * torque * ratio * 0.8f / (0.34f * sizeWheelScale);
	}

	void Shift(int g)
	{
		gear = g;
		shiftTimer = shiftTime;
	}

	public void SetTransmission(Transmissions t)
	{
		transmission = t;
	}

	public void CalcValues(float factor, bool b)
	{
		maxNetPowerRPM = maxPowerRPM;
	}

	public void CalcIdleThrottle()
	{
	}

	public void CalcClutchTorque()
	{
	}
}

// Stand-in for the UnityCar vehicle package: the controller base with a plain driving model (no tyres, no suspension).
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	protected Drivetrain drivetrain;
	public float throttleInput, brakeInput, steerInput, handbrakeInput, clutchInput;
	public bool brakeKey, ABS, ESP, TCS, smoothInput, steerAssistance;
	public float TCSMinVelocity, TCSThreshold, steering;
	Rigidbody body;

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);

	// Each step: inputs, gear, then the speed along the heading (drive, brakes, rolling loss) and the turn.
	// Air drag is AerodynamicResistance's force on the body.
	protected void FixedUpdate()
	{
		if (!drivetrain)
		{
			drivetrain = GetComponent<Drivetrain>();
			body = GetComponent<Rigidbody>();
		}
		bool startEngine;
		int targetGear, gearBefore = drivetrain.gear;
		GetInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngine, out targetGear);
		brakeKey = brakeInput > 0;
		steering = steerInput;
		if (body.isKinematic)
			return;
		// A gear asked for by the controller counts when shifting by hand; GetInput may also set drivetrain.gear itself.
		if (!drivetrain.automatic && targetGear != gearBefore)
			drivetrain.gear = Mathf.Clamp(targetGear, 0, drivetrain.gearRatios.Length - 1);
		float dt = Time.deltaTime;
		float throttle = Mathf.Clamp01(throttleInput);
		float brake = Mathf.Clamp01(brakeInput);
		float speed = drivetrain.Measure();
		// Auto reverse: holding the brake at a stop selects reverse, where throttle and brake swap.
		if (drivetrain.automatic && drivetrain.autoReverse)
		{
			if (drivetrain.gear > 0 && speed < 0.5f && brake > 0 && throttle == 0)
				drivetrain.gear = 0;
			else if (drivetrain.gear == 0 && speed > -0.5f && throttle > 0)
				drivetrain.gear = 2;
			if (drivetrain.gear == 0)
			{
				float t = throttle;
				throttle = brake;
				brake = t;
			}
		}
		// Drive is limited to about 1 g of grip; brake 9 m/s2, handbrake 5, rolling 0.15, engine braking 0.5.
		speed += Mathf.Clamp(drivetrain.Drive(throttle, clutchInput) / body.mass, -10, 10) * dt;
		float loss = (brake * 9 + Mathf.Clamp01(handbrakeInput) * 5 + 0.15f + (drivetrain.gear == 1 ? 0 : (1 - throttle) * 0.5f)) * dt;
		speed = Mathf.Abs(speed) <= loss ? 0 : speed - Mathf.Sign(speed) * loss;
		// Yaw rate of a 2.6 m wheelbase at 35 degrees lock, capped at 9 m/s2 sideways.
		float v = Mathf.Abs(speed);
		float yaw = Mathf.Clamp(steering, -1, 1) * Mathf.Min(v * 0.27f, 9 / Mathf.Max(v, 0.1f)) * dt * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis(speed < 0 ? -yaw : yaw, Vector3.up) * transform.rotation;
		body.velocity = drivetrain.Heading() * speed;
	}
}

/*
 * Applies quadratic air drag to the rigidbody each physics step, always opposing velocity, and
 * applies none below about 0.03 m/s.
 */
using UnityEngine;

public class AerodynamicResistance : MonoBehaviour {
	public float Cx = 0.3f;
	public float Area = 1.858f;
	public float dragForce;
	Rigidbody body;
	CarDynamics cardynamics;
	void Start(){
		body = GetComponent<Rigidbody>();
		cardynamics = GetComponent<CarDynamics>();
	}
	void FixedUpdate () {
		if (body.velocity.sqrMagnitude <= 0.001f) {
			dragForce = 0.0f;
		}else{
			// At 20 m/s with an air density of 1.2: 0.5*0.3*1.858*1.2*400 ≈ 134 N.
			dragForce = 0.5f * Cx * Area * cardynamics.airDensity * body.velocity.sqrMagnitude;
		}
		body.AddForce(-dragForce * body.velocity.normalized);
	}
}

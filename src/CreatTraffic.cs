/*
 * Steers a car along a waypoint path: Start fetches the car from Values.car, and each frame Update
 * finds the path waypoint nearest the car, moves Pointer onto it and hands MobileCarController a
 * waypoint further on. The many prefab and waypoint fields are set in the inspector.
 */
using UnityEngine;

public class CreatTraffic : MonoBehaviour {

public GameObject current_car;

public GameObject d1;
public GameObject d2;
public GameObject d3;
public GameObject d4;
public GameObject d3_racing;
public GameObject d2_racing;
public GameObject d4_racing;
public GameObject d1_racing;
public GameObject d1_racing2;
public GameObject d2_racing2;
public GameObject d3_racing2;
public GameObject d4_racing2;
public GameObject d1_racing3;
public GameObject d2_racing3;
public GameObject d3_racing3;
public GameObject d4_racing3;
public GameObject d3_2;
public GameObject d4_2;
public Vector3[] targets1;
public Vector3[] targets2;
public Vector3[] targets3;
public Vector3[] targets4;
public Vector3[] targets3_racing;
public Vector3[] targets2_racing;
public Vector3[] targets4_racing;
public Vector3[] targets1_racing;
public Vector3[] targets1_racing2;
public Vector3[] targets2_racing2;
public Vector3[] targets3_racing2;
public Vector3[] targets4_racing2;
public Vector3[] targetsLeft;
public Vector3[] targetsMiddle2;
public Vector3[] targetsMiddle3;
public Vector3[] targetsRight;
public Vector3[] targets3_2;
public Vector3[] targets4_2;
/// <summary>
/// The path Update follows, which needs at least two points or Update does nothing.
/// </summary>
public Vector3[] current_target;
/// <summary>
/// Held between 0 and current_target.Length - 2 by Update.
/// </summary>
public int current_tar_index;

public Vector3[] cTargets1;
public Vector3[] cTargets2;
public Vector3[] cTargets3;
public Vector3[] cTargets4;
public Transform Pointer;
private float distnace1;
private float distnace2;
private float distnace3;
public int created_car;
public int car_number = 2;
private int row_to_create;
public int indexPosition;
void Start () 
{
  
	
    // Update reads only current_car, so call updateReference again whenever Values.car changes.
    updateReference();
}

public ParticleEmitter sandSmoke;
public Skidmarks skidmarks;

public void updateReference()
{
	current_car = Values.car;
}

// Keeps current_tar_index at the waypoint of current_target nearest the car (ahead of it), puts
// the Pointer there, and gives the car a waypoint a few ahead to steer to (MobileCarController.isComp).
void Update ()
{
	if (current_car && current_target != null && current_target.Length > 1)
	{
		Vector3 pos = current_car.transform.position;
		int nearest = 0;
		// A linear scan with a strict "<", so on ties the lowest index wins.
		for (int i = 1; i < current_target.Length; i++)
		{
			if (Vector3.Distance(pos, current_target[i]) < Vector3.Distance(pos, current_target[nearest]))
			{
				nearest = i;
			}
		}
		// A negative local z means the waypoint lies behind the car, so the next one is taken
		// instead.
		if (current_car.transform.InverseTransformPoint(current_target[nearest]).z < 0)
		{
			nearest++;
		}
		// With Length 5 and waypoint 4 behind the car, nearest becomes 5 and is clamped to 3.
		current_tar_index = Mathf.Clamp(nearest, 0, current_target.Length - 2);
		Pointer.position = current_target[current_tar_index];
		// With index 3 and Length 5, this gives min(6, 4) = 4, the last waypoint.
		int ahead = Mathf.Min(current_tar_index + 3, current_target.Length - 1);
		current_car.GetComponent<MobileCarController>().toFollow = current_target[ahead];
	}
}
}

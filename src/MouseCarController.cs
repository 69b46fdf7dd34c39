/*
 * Drives an AI car by filling in the inputs the base CarController asks for through GetInput. It
 * steers toward a waypoint in targets, picked some steps past the nearest one, and sets throttle,
 * brake and clutch either from a race state (1 held, 2 creeping, 3 racing) or from a per-car speed
 * target. Trigger and collision callbacks change that state and the waypoint index, reading shared
 * flags from Values. A stall after a collision in state 3 puts the car back on its current
 * waypoint. On each GetInput call the index and lookahead are copied to c2c when it is set.
 */
using UnityEngine;

public class MouseCarController : CarController
{
	public float angleBetween1;
	public float angleBetween_mini;
	
	public string clutchAxis = "Clutch";
	public string shiftUpButton = "ShiftUp";
	public string shiftDownButton = "ShiftDown";
	public string startEngineButton = "StartEngine";
	
	public string body_name;
	public GameObject isMenu;
	public GameObject firtly;
	public Transform target_1;
	public Transform target_2;
	public Transform target_3;
	public Transform target_4;
	public Transform mini;
	public GameObject menu;
	public bool isComp;
	public int random_velocity;
	public int line;
	
	public bool brake2;
	public bool scan;
	public float timer;
	public float timer2;
	public bool start_timer2;
	public GameObject car_for_distance;
	public float velo2;
	
	public bool is_path_folow;
	

    public int state = 1;   
    public GameObject p;
    public Vector3[] targets;
    public int current_tar_index;
	public int row_to_follow;
	public int sign;
	public float angle1;
	public int current_row;
	public bool change_row;
	public CreatTraffic CT;
	
	public bool isRacingCar;
	public bool RaceStart;
	public int row;
	public bool ready;
	public bool isDrifterCar;
	
	public float handbrakeAngle = 60;
	public float handbrakeVelo = 6;
	
	public Transform	TriggerCheck;
	
	public Car2Controller c2c;
	
	private Drivetrain dr;

	protected override void GetInput (
			out float throttleInput, 
			out float brakeInput, 
			out float steerInput, 
			out float handbrakeInput,
			out float clutchInput,
			out bool startEngineInput,
			out int targetGear)
	{	
	
	
		// Every input starts at zero and the gear is left as it is, so only the branches below
		// change them.
		startEngineInput = false;
		throttleInput 	= 0f;
		brakeInput		= 0f;
		handbrakeInput	= 0f;
		steerInput		= 0f; 
		clutchInput		= 0f;
		
		targetGear		= drivetrain.gear;
		
		if(!isDrifterCar)
		{
			// Non-drifter indices wrap so that index-1 and index+1 below stay inside the array;
			// with 10 waypoints, index 8 goes back to 1.
			if(current_tar_index > targets.Length - 3)
				current_tar_index = 1;	
			
			if(current_tar_index <= 0)
				current_tar_index = targets.Length - 2;
		}
		
		if(current_tar_index < targets.Length - 2 && !isDrifterCar)
		{
			// Distances use only the horizontal x-z plane, and the index then moves at most one
			// step toward whichever of the previous, current or next waypoint is nearest.
			float dist = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(targets[current_tar_index].x, targets[current_tar_index].z));
			float dist1 = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(targets[current_tar_index - 1].x, targets[current_tar_index - 1].z));
			float dist2 = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(targets[current_tar_index + 1].x, targets[current_tar_index + 1].z));
	
			float minDist = Mathf.Min(dist, dist1, dist2);
	
			if(minDist == dist1)
			{
				current_tar_index --;
			}
			if(minDist == dist2)
			{
				current_tar_index ++;
			}
			
			if(targets.Length == current_tar_index + sign)
				current_tar_index = 1;
				
			
			int toAdd = 1;
			
			if(isRacingCar)
			{
				if(!dr)
				{
					dr = GetComponent<Drivetrain>();	
				}
				
				// The lookahead grows with speed: at velo 40, 40/15 rounds to 3, so the car aims
				// three waypoints ahead; the clamp keeps it between 1 and 6.
				toAdd = Mathf.RoundToInt(dr.velo / 15);
				
				toAdd = Mathf.Clamp(toAdd, 1, 6);
				
			}
			
			// Near either end of the list the lookahead stops at the first or last waypoint.
			toAdd = Mathf.Min(toAdd, sign > 0 ? targets.Length - 1 - current_tar_index : current_tar_index);
			
			if(c2c)
			{
				c2c.current_Index = current_tar_index;
				
				c2c.toAdd = toAdd;
			}
			
			Vector3 relativePoint;
			
			if(sign > 0)
			{
				// The aim point is moved into the car's local space, so atan2(x, z) below gives a
				// signed heading error in degrees, positive when the point is to the right.
				relativePoint = transform.InverseTransformPoint( new Vector3(targets[current_tar_index + (sign * toAdd)].x,  
                                                              targets[current_tar_index + (sign * toAdd)].y,
	 															targets[current_tar_index + (sign * toAdd)].z ) );
			}
			else
			{
				relativePoint = transform.InverseTransformPoint( new Vector3(targets[current_tar_index + (sign * toAdd)].x,  
                                                              targets[current_tar_index + (sign * toAdd)].y,
																targets[current_tar_index + (sign * toAdd)].z ) );
			}
			angleBetween1 = Mathf.Atan2(relativePoint.x, relativePoint.z) * Mathf.Rad2Deg;
		}
		
		if(isDrifterCar)
		{
			// Drifters aim straight at the current waypoint with no lookahead; their index is set
			// by the t1 to t4 triggers.
			Vector3 relativePoint = transform.InverseTransformPoint( targets[current_tar_index]);
			angleBetween1 = Mathf.Atan2(relativePoint.x, relativePoint.z) * Mathf.Rad2Deg;
			
			// With the defaults, the handbrake pulls above velo 6 when the aim point is more than
			// 60 degrees off the nose.
			if(drivetrain.velo > handbrakeVelo && Mathf.Abs(angleBetween1) > handbrakeAngle)
				handbrakeInput = 1;
		}
		
		// Zero means no speed target has been chosen yet; the int Range gives 10 to 14, and
		// drifters always get 15.
		if(random_velocity == 0)
		{
			random_velocity = UnityEngine.Random.Range(10,15);
			
			if(isDrifterCar)
			random_velocity = 15;
		}
			
	
		if(isRacingCar)
		{
		    // State 3 races at full throttle with the automatic gearbox, but below velo 12 the car
		    // is held in second gear on manual.
		    if(state == 3)
            {
                drivetrain.automatic = true;
				
				if(drivetrain.velo < 12)
				{
				 drivetrain.gear = 2;
					drivetrain.automatic = false;
				}
				throttleInput = 1;
            }
            
			else if(state == 2)
            {
                // State 2 creeps on light throttle, and the rigidbody speed is cut to at most 5 on
                // every call.
                brakeInput = 0;
	            throttleInput = 0.3f;

                if(drivetrain.automatic == false)
                {   
                    drivetrain.automatic = true;
                }
                
                GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(GetComponent<Rigidbody>().velocity, 5);
            }
            else if(state == 1)
            {
                // State 1 holds the car on brake and clutch; once Values.start is set it also gets
                // full throttle while held.
                brakeInput = 1;
				
				if(Values.start)
				{
					throttleInput = 1;	
				}else
				{
					throttleInput = 0;	
				}
				
				clutchInput   = 1;
                drivetrain.automatic = false;
                drivetrain.autoReverse = false;
            }
		}
		else
		{
			// Throttle falls as speed nears the target: at velo 6 with target 12 it is 0.5; above
			// the target it goes negative and the brake is fully applied.
			throttleInput = 1 - (drivetrain.velo / random_velocity);
		
			if(drivetrain.velo > random_velocity)
			{
				brakeInput = 1;
			}
		}
	
		// A 30 degree error gives half steering, and 60 degrees or more gives full lock.
		steerInput = Mathf.Clamp( angleBetween1/60 , -1 , 1 );
		
	}
	

    void OnTriggerEnter(Collider other)
    {
		if(Values.menuIndex != -1) 
		{
			// A stop trigger halts an opponent only once (ready), only before the race starts, and
			// never the player car Values.car.
			if(other.name == "stop" && !ready && !Values.RaceStarted && Values.car != this.gameObject)
			{
				state = 1;
				ready = true;
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			} 
			// Only the finish trigger that matches the distance in Values.PlaceToRace counts, and
			// only for Values.car2.
			if((other.name == "Finish500" && Values.PlaceToRace == 0 || 
				other.name == "Finish1000" && Values.PlaceToRace == 1 ||
				other.name == "Finish2000" && Values.PlaceToRace == 2) && this.gameObject == Values.car2)
			{
				state = 1;
				Values.car2Finished = true;
			}
		}
		
		if(isDrifterCar)
		{
			if(other.name == "t1" )
				current_tar_index = 2;
			else if(other.name == "t2")
			current_tar_index = 3;
			else if(other.name == "t3")
			current_tar_index = 4;
			else if(other.name == "t4")
			current_tar_index = 1;
			else
			return;
			
			// Each trigger picks the next index, minus one, so t1 gives 1 and t4 gives 0; any other
			// trigger leaves the index as it is.
			current_tar_index = current_tar_index - 1;
		}
    }
	
	void OnCollisionEnter(Collision collInfo)
	{
		if(Values.raceMode == -2)
		{
			if(collInfo.gameObject.tag == "TrafficCar")
			{
				// Impact strength: at relative speed 12, 12 times 0.1 clamps to 1; a head-on hit
				// (dot 1) keeps it at 1 and stops the car, while a glancing one (dot 0.2) gives
				// 0.5 and does not.
				float p = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.1f);

				p *= Mathf.Clamp01 (0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));

				if(p > 0.95f)
				{
					GetComponent<Rigidbody>().velocity = Vector3.zero;
				}
			}
			
			if(state == 3)
			{
				// After three seconds CheckVeloAfterColl resets the car only if it is still below
				// speed 3.
				Invoke ("CheckVeloAfterColl", 3f);
			}
		}
	}
	
	
	void CheckVeloAfterColl()
	{
		if(GetComponent<Rigidbody>().velocity.magnitude < 3)
		{
			ToRoadCar2();	
		}
	}
	
	void ToRoadCar2()
	{
		// The car is put 1.1 above its current waypoint and turned toward the next one, so
		// current_tar_index + 1 must be inside targets.
		Vector3 pos = targets[current_tar_index];
		
		pos.y = pos.y + 1.1f;
		
		transform.position = pos;
		
		GetComponent <Drivetrain>().gear = 2;
		
		transform.LookAt(targets[current_tar_index + 1]);
		
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		
		
		// The drivetrain's col stays off for four seconds after the reset, and then ResetCol turns
		// it back on.
		GetComponent <Drivetrain>().col.enabled = false;
				
		Invoke ("ResetCol", 4f);
	}
	
	void ResetCol()
	{
		GetComponent <Drivetrain>().col.enabled = true;
		
	}
}

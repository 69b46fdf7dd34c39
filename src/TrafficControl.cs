/*
 * Spawns traffic cars on four lanes, each defined by a From/to transform pair. Start turns each
 * pair into a unit direction and creates a helper transform. When startInstansiate is set, Update
 * resets Values.CreatedTrafficCarNumber and, on the master client or in raceMode -2, starts the
 * self-rescheduling InstantiateTrafficCar2 loop. In raceModes 4 and -2, Update also ranks the two
 * player cars by forward distance to to1 to set LeaderCar, LastCar and distance. Each loop tick
 * picks its next delay from the leader's speed, then spawns a car on a random lane offset by
 * StartinPointD minus distance.
 */
using UnityEngine;

public class TrafficControl : MonoBehaviour{

    public Transform From1;
    public Transform to1;

    public Transform From2;
    public Transform to2;

    public Transform From3;
    public Transform to3;

    public Transform From4;
    public Transform to4;

    public GameObject toCreate;
    public GameObject createdObj;

    Vector3 Dir1;
    Vector3 Dir2;
    Vector3 Dir3;
    Vector3 Dir4;
    public bool startInstansiate;

    public Transform tempTr;
    public GameObject g;
    float distance;

    public float StartinPointD;

    public GameObject CubeTemp;
    public Vector3 eu;




    // Use this for initialization
    void Start()
    {
        // ClampMagnitude shortens any lane longer than 1 unit to a unit vector, so Dir × distance
        // is in world units. For example, From (0,0,0) and to (0,0,200) give (0,0,1).
        Dir1 = -From1.position + to1.position;
        Dir1 = Vector3.ClampMagnitude(Dir1, 1);

        Dir2 = -From2.position + to2.position;
        Dir2 = Vector3.ClampMagnitude(Dir2, 1);

        Dir3 = -From3.position + to3.position;
        Dir3 = Vector3.ClampMagnitude(Dir3, 1);

        Dir4 = -From4.position + to4.position;
        Dir4 = Vector3.ClampMagnitude(Dir4, 1);

        // A helper object whose transform Update reuses as a measuring frame for each player car.
        g = new GameObject();
        tempTr = g.transform;
    }

    void InstantiateTrafficCar2()
    {
        // The 2-second default also applies when both cars have finished or 32 cars exist, so the
        // loop keeps polling.
        float tempInvokedValue = 2;
        if (!Values.carFinished || !Values.car2Finished)
        {

            
            if (Values.CreatedTrafficCarNumber < 32)
            {
                int row = Random.Range(1, 5);
                float VelocityMagnitude = 0;
                if (!Values.LeaderCar)
                {
                    Values.LeaderCar = Values.car;
                }
                // The local leader uses its rigidbody. In raceMode 4 a remote leader reports speed
                // through MultiPlayerPosControl, and otherwise car2's rigidbody is read.
                if (Values.LeaderCar == Values.car)
                {
                    VelocityMagnitude = Values.car.GetComponent<Rigidbody>().velocity.magnitude;
                }
                else if (Values.raceMode == 4 )
                {
                    VelocityMagnitude = Values.LeaderCar.GetComponent<MultiPlayerPosControl>().currentVelocity.magnitude;
                }
                else
                {
                    VelocityMagnitude = Values.car2.GetComponent<Rigidbody>().velocity.magnitude;
                }


                // Faster leaders spawn more often. At 30 or below the delay is 2 s, above 30 up to
                // 80 it is 0.9 s, and above 80 it is 0.3 s, so a speed of 50 gives 0.9 s.
                if (VelocityMagnitude > 30 && VelocityMagnitude <= 80)
                {
                    tempInvokedValue = 0.9f;
                    
                }else if (VelocityMagnitude > 80)
                {
                    tempInvokedValue = 0.3f;
                }
                else
                {
                    tempInvokedValue = 2;
                }

                // With StartinPointD 400 and distance 150, the car spawns 250 units along the lane
                // from its From point. Outside raceModes 4 and -2, distance stays 0.
                float tempStartingD = StartinPointD - distance;

                // A leader at 4 or slower gets no new car, but the loop continues.
                if (VelocityMagnitude > 4)
                {
                    InstantiateTrafficCar(row, tempStartingD);
                }

            }


        }
        // Always reschedules, so once started the loop runs until CancelInvoke.
        Invoke("InstantiateTrafficCar2", tempInvokedValue);
    }

    // Update is called once per frame
    void Update()
    {
        if(startInstansiate)
        {
            Values.CreatedTrafficCarNumber = 0;
            if(PhotonNetwork.isMasterClient || Values.raceMode == -2)
            {
                // Cancelling first prevents a second parallel loop when startInstansiate is set
                // again.
                CancelInvoke("InstantiateTrafficCar2");
                print("started instans");
                Invoke("InstantiateTrafficCar2", 2);
            }
            
            startInstansiate = false;

        }


        
        if(Values.raceMode == 4 || Values.raceMode == -2)
        {
            if(Values.car && Values.car2)
            {
                tempTr.position = Values.car.transform.position;
                tempTr.eulerAngles = new Vector3(15, 116, 0);

                // x is the full distance scaled by cos(atan2(local x, local z)) in a frame with
                // pitch 15 and yaw 116 at the car.
                Vector3 localPos = tempTr.InverseTransformPoint(to1.transform.position);
                float dis = Vector3.Distance(tempTr.position, to1.transform.position);
                float angle = Mathf.Atan2(localPos.x, localPos.z);
                float x = dis * Mathf.Cos(angle);


                tempTr.position = Values.car2.transform.position;
                tempTr.eulerAngles = new Vector3(15, 116, 0);

                localPos = tempTr.InverseTransformPoint(to1.transform.position);
                dis = Vector3.Distance(tempTr.position, to1.transform.position);
                angle = Mathf.Atan2(localPos.x, localPos.z);
                float y = dis * Mathf.Cos(angle);

                // The car with the smaller value is closer to to1 and becomes the leader, and its
                // value is the distance used by the spawner.
                if (x > y)
                {
                    distance = y;
                    Values.LeaderCar = Values.car2;
                    Values.LastCar = Values.car;
                }
                else
                {
                    distance = x;
                    Values.LeaderCar = Values.car;
                    Values.LastCar = Values.car2;
                }

            }
        }

    }

    void InstantiateTrafficCar(int row , float distance)
    {
        Vector3 tempFrom;
        Vector3 tempDir;
        Transform tempTo;
        // Integer Random.Range excludes the upper bound, so prefab suffixes run from 1 to 11. Any
        // row other than 1–3 uses lane 4.
        int ran = Random.Range(1, 12);
        if (row == 1)
        {
             tempFrom = From1.position + Dir1 * distance;
             tempDir = Dir1;
             tempTo = to1;
            
        }
        else if (row == 2)
        {
             tempFrom = From2.position + Dir2 * distance;
             tempDir = Dir2;
             tempTo = to2;
           
        }
        else if (row == 3)
        {
             tempFrom = From3.position + Dir3 * distance;
             tempDir = Dir3;
             tempTo = to3;

        }
        else
        {
            tempFrom = From4.position + Dir4 * distance;
            tempDir = Dir4;
            tempTo = to4;
        }
        CubeTemp.transform.position = tempFrom;
        CubeTemp.transform.localScale = new Vector3(5, 0.2f, 1);
        // A car spawns only if loadingParts.isEmpty accepts a 5×0.2×1 box at the spawn point with
        // eu. CubeTemp is moved to the same box.
        if (loadingParts.isEmpty(tempFrom, new Vector3(5,0.2f,1), eu))
        {
            // The direction travels as instantiation data to other clients. raceMode -2 loads the
            // prefab locally from Resources instead of using the network.
            object[] obj = new object[1];
            obj[0] = tempDir;
            if (Values.raceMode == -2)
            {
                
                createdObj = Instantiate(Resources.Load("TrafficCar" + ran, typeof(GameObject)), tempFrom, Quaternion.identity) as GameObject;
            }
            else
            {
                createdObj = PhotonNetwork.InstantiateSceneObject("TrafficCar" + ran, tempFrom, Quaternion.identity, 0, obj);
            }
            
            // Only the spawning client sets these directly. The counter rises here and falls when
            // the car removes itself.
            createdObj.GetComponent<TrafficCarScript>().toLook = tempTo.transform.position;
            createdObj.GetComponent<TrafficCarScript>().Dir = tempDir;
            Values.CreatedTrafficCarNumber++;

        }



    }
}

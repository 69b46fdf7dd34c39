/*
 * A traffic car that moves along a fixed lane direction. The master client, or any client when
 * Values.raceMode is -2, drives it and sends its position through Photon serialization, while
 * other clients ease toward the received position. TrafficControl sets toLook and Dir after
 * spawning, and Start reads Dir from instantiation data on other clients. The driving side removes
 * the car when it falls too far behind Values.LastCar relative to toLook, on some menu indices, on
 * the global destroy flag, or after it hits another traffic car. Each removal decrements
 * Values.CreatedTrafficCarNumber, the counter the spawner uses.
 */
using UnityEngine;

public class TrafficCarScript : Photon.MonoBehaviour, IPunObservable{

    public Vector3 correctPlayerPos;
    public Vector3 toLook;
    public Vector3 Dir;
    Quaternion correctPlayerRot;
    public float speed;
    Rigidbody rb;
    bool DestroyThisCar;
    public AudioClip horn;
    MobileCarController mb;
    public AudioSource hornSource;
    AudioSource h;

    
    public int row;

    Vector3 tempP;

    // Use this for initialization
    void Start()
    {
        transform.LookAt(toLook);
        rb = GetComponent<Rigidbody>();
        DestroyThisCar = false;
        speed = 10f;

        // Non-driving clients take Dir from the first element of the object array passed to
        // PhotonNetwork.InstantiateSceneObject.
        if (!PhotonNetwork.isMasterClient && Values.raceMode != -2)
        {
            object[] arr = GetComponent<PhotonView>().instantiationData;
            Dir = (Vector3)arr[0];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (PhotonNetwork.isMasterClient || Values.raceMode == -2)
        {
            // The spawner clamps Dir to length 1, so a speed of 10 moves the car 10 units per
            // second. Yaw is then fixed and height clamped to between 116 and 117.
            rb.MovePosition(transform.position + Dir * Time.deltaTime * speed);
            transform.eulerAngles = new Vector3(0, 117, 0);

            tempP = transform.position;
            tempP.y = Mathf.Clamp(tempP.y, 116, 117f);
            transform.position = tempP;
        }
        else
        {
            // A gap of more than 10 units snaps the car into place. A smaller gap closes by a
            // 4×deltaTime fraction each frame, which is about 6.7% of the gap per frame at 60 fps.
            if(Vector3.Distance(transform.position, correctPlayerPos) > 10)
            {
                transform.position = correctPlayerPos;
            }
            else
            {
                tempP = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 4);
                tempP.y = Mathf.Clamp(tempP.y, 116, 117f);
                transform.position = tempP;
                transform.eulerAngles = new Vector3(0, 117, 0);
            }
        }

        if (PhotonNetwork.isMasterClient || Values.raceMode == -2)
        {
            // Outside raceMode -2, LastCar falls back to the player car only when it is unset. In
            // raceMode -2 it is always the player car.
            if (!Values.LastCar || Values.raceMode == -2)
            {
                Values.LastCar = Values.car;
            }

            // If the car is 300 units from toLook and the last car is 140, then 155 − 140 = 15,
            // which is more than 10, so the car is removed.
            float distance = Vector3.Distance(transform.position, toLook) - 145;

            float distance2 = Vector3.Distance(toLook, Values.LastCar.transform.position);

            bool b = Values.menuIndex == 0 || Values.menuIndex == 9 || Values.menuIndex == 19;

            if (distance - distance2 > 10 || b || Values.DestroyAllTrafficCars || DestroyThisCar)
            {
                Values.CreatedTrafficCarNumber--;
                // DestroyAllTrafficCars stays set until the counter reaches zero, so every counted
                // car removes itself on its next Update.
                if(Values.CreatedTrafficCarNumber <= 0)
                {
                    Values.DestroyAllTrafficCars = false;
                }


                PhotonNetwork.Destroy(this.gameObject);
                Destroy(gameObject);
                print(" removed: " + gameObject.name + " diff " + (distance - distance2) + "DestroyThisCar: " +DestroyThisCar);
            }
        }

        // These menu indices remove the car on every client. The networked destroy is used only
        // while connected.
        if (Values.menuIndex == 0 || Values.menuIndex == 19)
        {
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Destroy(this.gameObject);
            }
            Destroy(gameObject);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Only position is written, so the reading branch must take exactly one Vector3. That
        // value feeds the smoothing in Update.
        if (stream.isWriting)
        {
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;

            stream.Serialize(ref pos);

        }
        else
        {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
        }
    }


    void OnCollisionEnter(Collision collInfo)
    {
        if(collInfo.gameObject.tag == "TrafficCar")
        {
            // Only flags the car. Removal happens in the driving side's next Update.
            DestroyThisCar = true;
        }
        if (collInfo.gameObject == Values.car || collInfo.gameObject == Values.car2)
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
            // Y stays frozen for one second. ResetConstrains is called by its name string, so
            // renaming it breaks this call.
            Invoke("ResetConstrains", 1f);
            if (collInfo.gameObject == Values.car)
            {

                if (Values.menuIndex == 20 || Values.menuIndex == 11 || Values.isToRoadPressed)
                {
                    
                    // The master destroys the car over the network, and raceMode -2 only adjusts
                    // the count. Every client destroys its local copy.
                    if (PhotonNetwork.isMasterClient)
                    {
                        Values.CreatedTrafficCarNumber--;
                        PhotonNetwork.Destroy(this.gameObject);
                    }
                    else if (Values.raceMode == -2)
                    {
                        Values.CreatedTrafficCarNumber--;
                    }
                    Destroy(gameObject);
                    Values.isToRoadPressed = false;

                }
                // The horn AudioSource is built once as a fully 3D child at the car's origin and
                // reused on later hits.
                if (!h)
                {
                    GameObject g = new GameObject("horn");
                    g.transform.parent = gameObject.transform;
                    g.transform.localPosition = Vector3.zero;
                    g.AddComponent<AudioSource>();
                    h = g.GetComponent<AudioSource>();

                    h.clip = horn;
                    h.spatialBlend = 1;
                }
                h.Play();
            }
            if (Values.menuIndex == 11)
            {
                if (collInfo.gameObject == Values.car2 && Values.raceMode == -2)
                {
                    Values.CreatedTrafficCarNumber--;
                    Destroy(gameObject);
                }
            }
        }
    }


    /// <summary>
    /// Clears every constraint, not only the Y freeze.
    /// </summary>
    public void ResetConstrains()
    {
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    }
}

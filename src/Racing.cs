/*
 * Runs a two-car start-line race: StartRacing spawns or reuses the opponent car and tunes it, and
 * SetToPosCarToRace puts both cars into their lanes. Each frame, Update picks a light-tree method
 * and a timing method according to Values.raceMode. When both cars are ready, a four-second
 * countdown lights the tree. StartRacing2 then releases the cars and resets every measurement. On
 * finish, hideAfter shows the results, keeps best times in PlayerPrefs and, in multiplayer, sends
 * a '?'-separated result string and counts the win or loss. Nearly all race state is shared
 * through the static Values class, so these methods depend on other code setting its flags (ready,
 * carFinished, car2Finished, start) at the right moments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Racing : MonoBehaviour
{
    /// <summary>
    /// Lane start points chosen in SetToPosCarToRace: pos1 always comes from targetsMiddle2 and
    /// pos2 from targetsMiddle3, at index 9 for place 0 and index 5 otherwise.
    /// </summary>
    public Vector3 pos1, pos2;
    public float y1, y2;
    private CreatTraffic CT;
    private MainController MC;
    public Material[] materials;
    public GameObject startLine;

    /// <summary>
    /// timer counts countdown seconds and goes back to 0 at green. TimerOverAll is the time elapsed
    /// since green. The two finish timers freeze when their car finishes. timeTo200 is the time
    /// spent between 100 and 200 km/h, not a time from standstill.
    /// </summary>
    public float timer, TimerOverAll=0,carTimerToFinish,carTimer2ToFinish,timeTo100,timeTo200,timeTo500;

    /// <summary>
    /// Latches that stop timeTo100 and timeTo200 from changing once the threshold speed is passed.
    /// StartRacing2 clears them.
    /// </summary>
    public bool TimeIsMeasured100, TimeIsMeasured200;

    public GameObject timerLabel;
    public GameObject FinishLabel;

    /// <summary>
    /// Indexed by Values.PlaceToRace, except place 3, which reuses the line at index 2.
    /// </summary>
    public GameObject[] startLines;

    public GameObject restartButton;

    public GameObject raceToPlace3;
    public Vector3 raceToPlace3Pos, raceToPlace3Rot;

    private SetText setText;

    private SetCar SC;
    private HSController HighScore;

    private TrafficControl traffficControl;

    public Transform TriggerCheck;


    /// <summary>
    /// Gate that lets the remote finish value be handled only once per race. resetValue sets it to
    /// true and CheckTimeMulti sets it to false.
    /// </summary>
    public bool sendValue = false;

    /// <summary>
    /// Highest speed in km/h seen during the current race, before the player finishes.
    /// </summary>
    public float maxSpeed1;

    // Use this for initialization
    void Start()
    {
        // All these components are looked up on this same GameObject, except SetText, which comes
        // from MainController's characteristics menu. MainController must therefore be present for
        // that lookup to work.
        CT = GetComponent<CreatTraffic>();
        MC = GetComponent<MainController>();
        SC = GetComponent<SetCar>();
        HighScore = GetComponent<HSController>();
        // showSuggestions uses setText to check which tuning items are installed.
        setText = MC.CarCharacteristicsMenu.GetComponent<SetText>();
        traffficControl = GetComponent<TrafficControl>();
    }

    // Update is called once per frame
    void Update()
    {
        //time measurement
        if (Values.raceMode == -2)
        {
            // Single race (mode -2) runs timing before the tree, and multiplayer runs the tree
            // before timing. Mode 0 does neither here, because free drive drives its tree through
            // the Invoke chain in TreeControllFreeDrive.
            CheckTime();
            TreeControll();
        }
        else if (Values.raceMode != 0)
        {
            TreeControllMulti();
            CheckTimeMulti();
        }
    }

    /// <summary>
    /// Runs once at green, from the countdown in CheckTime or CheckTimeMulti. Its final resetValue
    /// sets Values.RaceStarted to false, so the callers set RaceStarted to true only after this
    /// returns. Reversing that order would stop all timing.
    /// </summary>
    public void StartRacing2()
    {
        Values.StringMessage = "GO!";
        MC.SetMessage(4, Color.green, 45,true,40);

        // Only the single race hands the opponent to its AI: state 3 and the link to the
        // Car2Controller on this object.
        if (Values.raceMode == -2)
        {
            Values.car2.GetComponent<MouseCarController>().RaceStart = true;
            Values.car2.GetComponent<MouseCarController>().state = 3;
            Values.car2.GetComponent<MouseCarController>().c2c = GetComponent<Car2Controller>();
        }
        // Road-racing setup, for mode 4 and the single race: traffic spawning, the steering wheel
        // and the follow-one-row toggle. Any other mode takes the else branch, which hides that UI
        // and turns follow-one-row off.
        if (Values.raceMode == 4 || Values.raceMode == -2)
        {
            Values.car.GetComponent<MobileCarController>().isComp = Values.isFollowOneRow;
            Values.car.GetComponent<MobileCarController>().steering = 0f;
            Values.showSteeringWheel = true;
            traffficControl.startInstansiate = true;
            Values.mainController.ToRoadRacing.SetActive(true);
            SC.isFollowOneRowToggle.transform.gameObject.SetActive(true);

            var col1 = Values.car.GetComponent<Drivetrain>().col;
            var col2 = Values.car2.GetComponent<Drivetrain>().col;

            // The two cars' colliders ignore each other, so the racers cannot hit each other.
            Physics.IgnoreCollision(col1, col2);
            Axles cc = Values.car.GetComponent<Axles>();
            // Both axles of both cars get a sideways grip equal to their forward grip, and both
            // bodies get an angular drag of 3, so the two cars have the same handling settings.
            cc.frontAxle.sidewaysGripFactor = cc.frontAxle.forwardGripFactor;
            cc.rearAxle.sidewaysGripFactor = cc.rearAxle.forwardGripFactor;
            

            Values.car.gameObject.GetComponent<Rigidbody>().angularDrag = 3;

            cc = Values.car2.GetComponent<Axles>();
            cc.frontAxle.sidewaysGripFactor = cc.frontAxle.forwardGripFactor;
            cc.rearAxle.sidewaysGripFactor = cc.rearAxle.forwardGripFactor;

            Values.car2.gameObject.GetComponent<Rigidbody>().angularDrag = 3;

            MC.ToRoadRacing.SetActive(true);
            SC.isFollowOneRowToggle.transform.gameObject.SetActive(true);
            SC.SetFollowOneRow();
            // Lets traffic stay alive during this race. CheckTimeMulti sets the flag back to true
            // once a remote finish arrives.
            Values.DestroyAllTrafficCars = false;
        }
        else
        {

            Values.mainController.ToRoadRacing.SetActive(false);
            SC.isFollowOneRowToggle.transform.gameObject.SetActive(false);
            Values.isFollowOneRow = false;
            MC.CT.Pointer.gameObject.SetActive(false);
        }
        Values.car.GetComponent<MobileCarController>().state = 3;
        TimeIsMeasured100 = false;
        TimeIsMeasured200 = false;
        // Zeroing here, at green, makes TimerOverAll and every split measure from the green light,
        // not from when the cars were staged.
        resetValue();

    }

    /// <summary>
    /// Clears the per-race measurements and the shared Values race flags, including the remote
    /// multiplayer results. It also re-arms sendValue for CheckTimeMulti and clears
    /// isLastRaceRecorded, so CountRace counts the next race exactly once.
    /// </summary>
    public void resetValue()
    {
        maxSpeed1 = 0;
        timeTo100 = 0;
        timeTo200 = 0;
        timeTo500 = 0;
        TimerOverAll = 0;

        carTimerToFinish = 0;
        carTimer2ToFinish = 0;
        Values.WaitingForCar2 = false;
        Values.carFinished = false;
        Values.car2Finished = false;


        Values.start = false;

        Values.RaceStarted = false;
        Values.isReceivedFinishValueMulti = false;
        Values.TimeMultiRaceCarFinish = 0f;
        Values.MultiRaceCar100km = 0f;
        Values.MultiRaceCar200km = 0f;
        Values.MultiRaceCar500km = 0f;
        Values.MultiRaceCarMaxSpeed = 0f;
        sendValue = true;
        Values.isLastRaceRecorded = false;
    }

    public void loadRaceToPlace3(bool load)
    {
    }


    /// <summary>
    /// Builds the opponent only when Values.car2 is null, so a car left over from an earlier race
    /// is reused with its old setup. The opponent is then placed, its controller is set up for the
    /// single race, and the tree lights are reset.
    /// </summary>
    public void StartRacing(int i)
    {
        var car = Values.car;
        var car2 = Values.car2;
        if (Values.car2 == null)
        {
            if (Values.choosedRacing == -1)
            {
                // When choosedRacing is -1, the model comes from the per-car PlayerPrefs key
                // OIndex<CurrentCarIndex> (default 0), mapped through SC.CarOrder. Any other value
                // loads the prefab "car"+i directly.
                var ind = PlayerPrefs.GetInt("OIndex" + Values.CurrentCarIndex,0);
                car2 = (GameObject)Instantiate(Resources.Load("car" + SC.CarOrder[ind], typeof(GameObject)), Vector3.zero, Quaternion.Euler(Vector3.zero));
                
                Values.car2 = car2;
                Material mat = car.GetComponent<BrakeLights>().CarMaterial;

                // A new Material built from the player's body material is a separate object.
                // Blackening it recolours only the opponent, not the player's car.
                Material opaque = new Material(mat.shader);

                opaque.CopyPropertiesFromMaterial(mat);
                opaque.color = Color.black;

                car2.GetComponent<BrakeLights>().body.GetComponent<MeshRenderer>().material = opaque;

                SC.SetSounds(car2,i);
                // The integer Random.Range excludes its upper bound, so the wheel style is 1 to
                // 20.
                Values.wheelToSet = Random.Range(1, 21);
                SC.SetWheel(car2);

                SC.setCarValues(-1,car2);
                print(car2.GetComponent<Drivetrain>().maxPower);
            }
            else
            {
                car2 = (GameObject)Instantiate(Resources.Load("car" + i, typeof(GameObject)), Vector3.zero, Quaternion.Euler(Vector3.zero));
                Values.car2 = car2;

                SC.SetSounds(car2, i);
                Values.wheelToSet = Random.Range(1, 21);
                SC.SetWheel(car2);
                SC.setCarValues(i,car2);
            }
        }
        Values.car2 = car2;
        if (Values.raceMode == -2)
        {
            car2.GetComponent<CarDynamics>().SetController("mouse");
        }
        SC.CreateSkid(car2);

        if (Values.PlaceToRace != 3)
        {
            startLine = startLines[Values.PlaceToRace];
        }
        else
        {
            startLine = startLines[2];
        }

        // Fetched before positioning but used only in the single-race block further down. It may
        // be null if the opponent has no MouseCarController.
        var MC2 = Values.car2.GetComponent<MouseCarController>();
        
        
        SetToPosCarToRace();

        CT.current_tar_index = 5;

        ResetLights();

        var d = Values.car2.GetComponent<Drivetrain>();
        // Only the shift point of exactly 6500 is treated as a default and replaced. Example:
        // maxRPM 8000 and maxPower 600 give 7900; maxPower 400 gives 7000 whatever maxRPM is. Any
        // other shiftUpRPM is left alone.
        if (d.shiftUpRPM == 6500)
        {
            d.shiftUpRPM = d.maxRPM - 100;
            if (d.maxPower < 500)
            {
                d.shiftUpRPM = 7000;
            }
        }

        // Clearing timer and RaceStarted holds off the countdown and timing until both cars report
        // ready.
        timer = 0;
        Values.RaceStarted = false;

        if (Values.raceMode == -2)
        {
            // AI settings for the single race: start at target 0, sign 1, and TCS and ESP off.
            MC2.random_velocity = 200;
            MC2.current_tar_index = 0;
            MC2.isRacingCar = true;
            MC2.sign = 1;
            MC2.TCS = false;
            MC2.ESP = false;
            MC2.TCSMinVelocity = 40f;
            MC2.TCSThreshold = 40;

            // Both cars start from rest. The opponent's constraints are lifted here, but the
            // player's constraints are lifted only at green, in the countdown.
            Values.car2.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Values.car2.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            Values.car2.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

            Values.car.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Values.car.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            Values.car2.GetComponent<MouseCarController>().state = 1;

            // Built players steer with the "mobile" controller, and the editor uses "axis" with an
            // automatic gearbox.
            if (!Application.isEditor)
            {
                car.transform.GetComponent<CarDynamics>().SetController("mobile");
            }
            else
            {
                car.transform.GetComponent<CarDynamics>().SetController("axis");
                car.transform.GetComponent<Drivetrain>().automatic = true;
            }
        }
    }
    /// <summary>
    /// Puts the player and opponent into their lanes and points each at a target further down its
    /// lane. The lane choice r decides who takes pos1 or pos2, the opponent's row and c2c.i (row 1
    /// → i 3, row 2 → i 2) and the player's currentRow (2 or 3). CT.current_target follows the
    /// player's starting lane. A PlaceToRace outside 0–3 moves nothing.
    /// </summary>
    public void SetToPosCarToRace()
    {
        var car = Values.car;
        MouseCarController MC2 = null;
        // The integer Random.Range gives 0 or 1. Only the single race keeps it and publishes it in
        // LeftRightPos; other modes take LeftRightPos as given.
        int r = Random.Range(0, 2);
        if (Values.car2)
        {
            MC2 = Values.car2.GetComponent<MouseCarController>();
        }
        if (Values.raceMode != -2)
        {
            r = Values.LeftRightPos;
            if (Values.car2)
            {
                // Outside the single race, the opponent is kinematic, so physics forces and
                // collisions do not move it.
                Values.car2.GetComponent<Rigidbody>().isKinematic = true;
            }
        }
        else
        {
            print(r);
            Values.LeftRightPos = r;
        }
        if (Values.PlaceToRace == 0)
        {
            pos1 = CT.targetsMiddle2[9];
            pos2 = CT.targetsMiddle3[9];
            // Example: r = 1 puts the player on pos2 (targetsMiddle3[9]) facing index 10 and the
            // opponent on pos1 with row 1 and c2c.i 3. r = 0 mirrors all of that.
            if (r == 1)
            {
                car.transform.position = pos2;
                car.transform.LookAt(CT.targetsMiddle3[10]);

                if (Values.car2)
                {
                    Values.car2.transform.position = pos1;
                    Values.car2.transform.LookAt(CT.targetsMiddle2[10]);
                    if (MC2)
                    {
                        MC2.targets = CT.targetsMiddle2;
                        MC2.row = 1;
                        MC.c2c.i = 3;
                    }
                }
                CT.current_target = CT.targetsMiddle3;

                Values.car.GetComponent<MobileCarController>().currentRow = 2;
            }
            else
            {
                car.transform.position = pos1;
                car.transform.LookAt(CT.targetsMiddle2[10]);

                if (Values.car2)
                {
                    Values.car2.transform.position = pos2;
                    Values.car2.transform.LookAt(CT.targetsMiddle3[10]);

                    if (MC2)
                    {
                        MC2.targets = CT.targetsMiddle3;
                        MC2.row = 2;
                        MC.c2c.i = 2;
                    }
                }
                CT.current_target = CT.targetsMiddle2;
                Values.car.GetComponent<MobileCarController>().currentRow = 3;
            }
        }
        else if (Values.PlaceToRace == 1)
        {
            pos1 = CT.targetsMiddle2[5];
            pos2 = CT.targetsMiddle3[5];
            if (r == 1)
            {
                car.transform.position = pos2;
                // Place 1 aims the cars along the targets*_racing2 lanes, at index 11 for r = 1
                // and index 13 for r = 0, even though the positions come from the Middle arrays.
                car.transform.LookAt(CT.targets3_racing2[11]);
                
                if (Values.car2)
                {
                    Values.car2.transform.position = pos1;
                    Values.car2.transform.LookAt(CT.targets2_racing2[11]);
                    if (MC2)
                    {
                        MC2.targets = CT.targets2_racing2;
                        MC2.row = 1;
                        MC.c2c.i = 3;
                    }
                }
                CT.current_target = CT.targetsMiddle3;
                Values.car.GetComponent<MobileCarController>().currentRow = 2;
            }
            else
            {
                car.transform.position = pos1;
                car.transform.LookAt(CT.targets2_racing2[13]);

                if (Values.car2)
                {
                    Values.car2.transform.position = pos2;
                    Values.car2.transform.LookAt(CT.targets3_racing2[13]);
                    if (MC2)
                    {
                        MC2.targets = CT.targets3_racing2;
                        MC2.row = 2;
                        MC.c2c.i = 2;
                    }
                }
                CT.current_target = CT.targetsMiddle2;
                Values.car.GetComponent<MobileCarController>().currentRow = 3;
            }
        }
        else if (Values.PlaceToRace == 2 || Values.PlaceToRace == 3)
        {
            pos1 = CT.targetsMiddle2[5];
            pos2 = CT.targetsMiddle3[5];
            if (r == 1)
            {
                // At places 2 and 3, each car looks at index 10 of the other Middle array from the
                // one its position came from.
                car.transform.position = pos2;
                car.transform.LookAt(CT.targetsMiddle2[10]);

                if (Values.car2)
                {
                    Values.car2.transform.position = pos1;
                    Values.car2.transform.LookAt(CT.targetsMiddle3[10]);
                    if (MC2)
                    {
                        MC2.targets = CT.targetsMiddle3;
                        MC2.row = 1;
                        MC.c2c.i = 3;
                    }
                }
                CT.current_target = CT.targetsMiddle3;
                Values.car.GetComponent<MobileCarController>().currentRow = 2;
            }
            else
            {
                car.transform.position = pos1;
                car.transform.LookAt(CT.targetsMiddle3[10]);

                if (Values.car2)
                {
                    Values.car2.transform.position = pos2;
                    Values.car2.transform.LookAt(CT.targetsMiddle2[10]);
                    if (MC2)
                    {
                        MC2.targets = CT.targetsMiddle2;
                        MC2.row = 2;
                        MC.c2c.i = 2;

                    }
                }
                CT.current_target = CT.targetsMiddle2;
                Values.car.GetComponent<MobileCarController>().currentRow = 3;
            }
        }
        if (Values.raceMode == -2)
        {
            // Only the single race pushes the chosen row index to Car2Controller. In multiplayer,
            // c2c.i is set but SetRowCar2 is not called.
            MC.c2c.SetRowCar2(MC.c2c.i);
        }
    }
    /// <summary>
    /// Single-race timing. It runs while the race menu (10) is open or while the player has
    /// finished and waits for the opponent. It handles the countdown, the finish, the splits and
    /// the opponent's time, in that order, within each frame.
    /// </summary>
    void CheckTime()
    {
        if (Values.menuIndex == 10 || Values.WaitingForCar2)
        {
            // The thresholds are cumulative, so each frame reapplies every earlier step. Example:
            // at timer 2.5 the block for >1 lights 4, then the block for >2 lights 5 and turns 4
            // off again.
            if (Values.start)
            {
                timer += Time.deltaTime;
                if (timer > 1)
                {
                    // Clearing both ready flags stops the else branch below from restarting the
                    // countdown after start is cleared at green.
                    Values.car2.GetComponent<MouseCarController>().ready = false;
                    Values.car.GetComponent<MobileCarController>().ready = false;
                    LightOnOff(4, 1);
                }
                if (timer > 2)
                {
                    LightOnOff(5, 1);
                    LightOnOff(4, 0);
                }
                if (timer > 3)
                {
                    LightOnOff(6, 1);
                    LightOnOff(5, 0);
                }
                if (timer > 4)
                {
                    StartRacing2();
                    LightOnOff(7, 1);
                    LightOnOff(6, 0);
                    LightOnOff(0, 0);
                    LightOnOff(1, 0);
                    LightOnOff(2, 0);
                    LightOnOff(3, 0);
                    timer = 0;
                    Values.start = false;
                    Values.RaceStarted = true;

                    // Releases the constraints on the player's body, which stay in place until
                    // green.
                    Values.car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

                }
            }
            else if (Values.car.GetComponent<MobileCarController>().ready && Values.car2.GetComponent<MouseCarController>().ready)
            {
                Values.start = true;
                Values.StringMessage = "Start on GREEN Light!";
                MC.SetMessage(5, Color.green, 40, true, 80);
            }

            // An unreached 0–100 or 100–200 split is zeroed so it counts as not achieved, and
            // RecordBest skips zeros. carFinished is cleared at once, so this block runs once per
            // finish.
            if (Values.carFinished)
            {
                if (!TimeIsMeasured100)
                {
                    timeTo100 = 0;
                }
                if (!TimeIsMeasured200)
                {
                    timeTo200 = 0;
                }
                StartCoroutine(hideAfter(0, false));
                Values.carFinished = false;
                // Whoever crosses first wins. If the opponent has not finished, the player waits
                // for it and is paid as the winner. Otherwise the player loses, sees tuning
                // suggestions and has money deducted.
                if (!Values.car2Finished)
                {
                    Values.WaitingForCar2 = true;
                }
                else
                {
                    showSuggestions();
                }
                UpdateMoney(Values.WaitingForCar2);
            }

            if (Values.RaceStarted)
            {
                // Keeps counting after the player finishes, because the opponent's finish time is
                // read from it.
                TimerOverAll += Time.deltaTime;
            }
            if (!Values.carFinished && !Values.WaitingForCar2)
            {
                // Stops updating once the player is waiting, which freezes the player's finish
                // time.
                carTimerToFinish = TimerOverAll;
                // Multiplying by 3.6 turns m/s into km/h, so the thresholds 100 and 200 below are
                // in km/h.
                float speedInSecond = Values.car.GetComponent<Drivetrain>().velo * 3.6f;
                if (!TimeIsMeasured100)
                {
                    if (speedInSecond < 100)
                    {
                        // Tracks the elapsed time until the first frame at or above 100 km/h.
                        // Example: if that frame comes at 6.2 s, the value stays at the previous
                        // frame's time, about 6.2 s.
                        timeTo100 = TimerOverAll;
                    }
                    else
                    {
                        TimeIsMeasured100 = true;
                    }
                }
                if (!TimeIsMeasured200)
                {
                    // Time is added only strictly between 100 and 200. Dropping below 100 throws
                    // away what was gathered. Passing 200 latches the result, and a speed of
                    // exactly 100 or 200 changes nothing.
                    if (speedInSecond < 200 && speedInSecond > 100)
                    {
                        timeTo200 += Time.deltaTime;
                    }
                    else
                    {
                        if (speedInSecond > 200)
                        {
                            TimeIsMeasured200 = true;
                        }
                        if (speedInSecond < 100)
                        {
                            timeTo200 = 0;
                        }
                    }
                }
                // Holds the elapsed time at the last frame the car was within 500 world units of
                // the start line.
                if (Vector3.Distance(Values.car.transform.position, startLine.transform.position) < 500)
                {
                    timeTo500 = TimerOverAll;
                }
                if (speedInSecond > maxSpeed1)
                {
                    maxSpeed1 = speedInSecond;
                }
            }

            
            // Shows the result again once the opponent finishes, now with its time, and ends the
            // waiting state.
            if (Values.WaitingForCar2 && Values.car2Finished)
            {
                FinishLabel.GetComponent<SetText>().ShowResult(carTimerToFinish, carTimer2ToFinish, timeTo100, timeTo500,maxSpeed1,false,timeTo200);
                Values.car2Finished = false;
                Values.WaitingForCar2 = false;
            }

            if (!Values.car2Finished)
            {
                // The opponent's time follows the race clock until car2Finished freezes it.
                carTimer2ToFinish = TimerOverAll;
            }
        }
    }
    /// <summary>
    /// Multiplayer timing. Menu 20 handles the remote finish value. Menu 10 runs the same countdown
    /// as CheckTime, but uses Values.isReadyMultRaceCar2 for the remote car's readiness. Here the
    /// race clock stops at the player's finish.
    /// </summary>
    void CheckTimeMulti()
    {
        if (Values.menuIndex == 20)
        {
            // A remote finish is handled once per race. A nonzero remote time shows the results
            // after 0.1 s. A zero time only clears traffic, because the player's own finish
            // already showed the results.
            if(Values.isReceivedFinishValueMulti && sendValue)
            {
                Values.isReceivedFinishValueMulti = false;
                Values.DestroyAllTrafficCars = true;
                if (Values.TimeMultiRaceCarFinish != 0)
                {
                    StartCoroutine(hideAfter(0.1f, false));
                }
                sendValue = false;
            }
            
        }
        if (Values.menuIndex == 10)
        {
            if (Values.start)
            {
                timer += Time.deltaTime;
                if (timer > 1)
                {
                    Values.isReadyMultRaceCar2 = false;
                    Values.car.GetComponent<MobileCarController>().ready = false;
                    LightOnOff(4, 1);
                }
                if (timer > 2)
                {
                    LightOnOff(5, 1);
                    LightOnOff(4, 0);
                }
                if (timer > 3)
                {
                    LightOnOff(6, 1);
                    LightOnOff(5, 0);
                }
                if (timer > 4)
                {
                    StartRacing2();
                    LightOnOff(7, 1);
                    LightOnOff(6, 0);
                    LightOnOff(0, 0);
                    LightOnOff(1, 0);
                    LightOnOff(2, 0);
                    LightOnOff(3, 0);
                    timer = 0;
                    Values.start = false;
                    Values.RaceStarted = true;

                    Values.car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

                }
            }
            else if (Values.car.GetComponent<MobileCarController>().ready && Values.isReadyMultRaceCar2)
            {
                Values.start = true;
                Values.StringMessage = "Start on GREEN Light!";
                MC.SetMessage(5, Color.green, 40, true, 80);
            }


            // Unlike the single race, the clock stops when the player finishes.
            if (Values.RaceStarted && !Values.carFinished)
            {
                TimerOverAll += Time.deltaTime;
            }

            if (Values.carFinished)
            {
                if (!TimeIsMeasured100)
                {
                    timeTo100 = 0;
                }
                if (!TimeIsMeasured200)
                {
                    timeTo200 = 0;
                }
                // The result is shown one second after the player finishes, without waiting for
                // the remote car.
                StartCoroutine(hideAfter(1, false));
                Values.carFinished = false;
            }

            // The splits use the same rules as CheckTime, but they also need RaceStarted, so
            // nothing is measured during the countdown.
            if (!Values.carFinished && Values.RaceStarted)
            {
                carTimerToFinish = TimerOverAll;
                float speedInSecond = Values.car.GetComponent<Drivetrain>().velo * 3.6f;
                if (!TimeIsMeasured100)
                {
                    if (speedInSecond < 100)
                    {
                        timeTo100 = TimerOverAll;
                    }
                    else
                    {
                        TimeIsMeasured100 = true;
                    }
                }
                if (!TimeIsMeasured200)
                {
                    if (speedInSecond < 200 && speedInSecond > 100)
                    {
                        timeTo200 += Time.deltaTime;
                    }
                    else
                    {
                        if (speedInSecond > 200)
                        {
                            TimeIsMeasured200 = true;
                        }
                        if (speedInSecond < 100)
                        {
                            timeTo200 = 0;
                        }
                    }
                }
                if (Vector3.Distance(Values.car.transform.position, startLine.transform.position) < 500)
                {
                    timeTo500 = TimerOverAll;
                }
                if (speedInSecond > maxSpeed1)
                {
                    maxSpeed1 = speedInSecond;
                }
               
            }

            
                
            
        }

    }


    //TrafficLigth
    void TreeControll()
    {
        // Staging lights for the single race. Lights 0 and 1 mark a car within 8 units of the
        // start line while in state 2, and lights 2 and 3 mark a ready car. The opponent's row
        // picks which of each pair belongs to each car. The player uses the mirrored light, so
        // each lane keeps its own lights. Lights are only turned on here; the countdown and
        // ResetLights turn them off.
        if (Values.car2)
        {
            int st = Values.car2.GetComponent<MouseCarController>().state;
            bool r = Values.car2.GetComponent<MouseCarController>().ready;

            if (st == 2)
            {
                float distBetweenCar2 = Vector3.Distance(Values.car2.transform.position, startLine.transform.position);
                if (distBetweenCar2 < 8)
                {
                    if (Values.car2.GetComponent<MouseCarController>().row == 1)
                    {
                        LightOnOff(0, 1);
                    }
                    else
                    {
                        LightOnOff(1, 1);
                    }
                }
            }
            if (r)
            {
                if (Values.car2.GetComponent<MouseCarController>().row == 1)
                {
                    LightOnOff(2, 1);
                }
                else
                {
                    LightOnOff(3, 1);
                }
            }


            st = Values.car.GetComponent<MobileCarController>().state;
            r = Values.car.GetComponent<MobileCarController>().ready;

            if (st == 2)
            {
                float distBetweenCar = Vector3.Distance(Values.car.transform.position, startLine.transform.position);
                if (distBetweenCar < 8)
                {
                    // The player's side is also chosen from the opponent's row: row 1 gives the
                    // player light 1 instead of 0.
                    if (Values.car2.GetComponent<MouseCarController>().row == 1)
                    {
                        LightOnOff(1, 1);
                    }
                    else
                    {
                        LightOnOff(0, 1);
                    }
                }
            }
            if (r)
            {
                if (Values.car2.GetComponent<MouseCarController>().row == 1)
                {
                    LightOnOff(3, 1);
                }
                else
                {
                    LightOnOff(2, 1);
                }
            }
        }


    }
    /// <summary>
    /// Multiplayer staging lights, using the same layout as TreeControll. The remote car is staged
    /// at stateOfMultiRaceCar2 == 1 instead of state 2. LeftRightPos != 0 corresponds to the
    /// opponent being in row 1 in SetToPosCarToRace, so the two methods light the same lamps for
    /// the same lanes.
    /// </summary>
    void TreeControllMulti()
    {
        if (Values.car2)
        {
            if (Values.stateOfMultiRaceCar2 == 1)
            {
                float distBetweenCar2 = Vector3.Distance(Values.car2.transform.position, startLine.transform.position);
                if (distBetweenCar2 < 8)
                {
                    if (Values.LeftRightPos != 0)
                    {
                        LightOnOff(0, 1);
                    }
                    else
                    {
                        LightOnOff(1, 1);
                    }
                }
            }
            if (Values.isReadyMultRaceCar2)
            {
                if (Values.LeftRightPos != 0)
                {
                    LightOnOff(2, 1);
                }
                else
                {
                    LightOnOff(3, 1);
                }
            }



            if (Values.car.GetComponent<MobileCarController>().state == 2)
            {
                float distBetweenCar = Vector3.Distance(Values.car.transform.position, startLine.transform.position);
                if (distBetweenCar < 8)
                {
                    if (Values.LeftRightPos != 0)
                    {
                        LightOnOff(1, 1);
                    }
                    else
                    {
                        LightOnOff(0, 1);
                    }
                }
            }
            bool r = Values.car.GetComponent<MobileCarController>().ready;
            if (r)
            {
                if (Values.LeftRightPos != 0)
                {
                    LightOnOff(3, 1);
                }
                else
                {
                    LightOnOff(2, 1);
                }
            }

        }
    }
    //end TrafficLigth

    public void UpdateMoney(bool isWin)
    {
        // A win adds MoneyIfWin, marks this racing item as done in PlayerPrefs and hides the
        // restart button. A loss subtracts MoneyIfLose and shows the restart button.
        if (isWin)
        {
            Values.UpdateMoney(Values.MoneyIfWin);
            PlayerPrefs.SetInt("RacingItemDone" + Values.choosedRacing, 1);
            restartButton.SetActive(false);
        }
        else
        {
            Values.UpdateMoney(-Values.MoneyIfLose);
            restartButton.SetActive(true);
        }
    }

    /// <summary>
    /// Builds a loss message listing tuning items that are not installed, joined with ", ".
    /// Example: with only items 16 and 24 set, it reads "Tune Your Car (Set Twin Turbo, Gearbox,
    /// Tires, Chip Tuning or... Buy new Engine)". If everything is installed, the brackets hold
    /// only the engine line.
    /// </summary>
    private void showSuggestions()
    {
        bool haveToSep = false;
        string s = "Tune Your Car (";
        // The turbo entry depends on items 16 and 17. With 16 but not 17 it suggests "Set Twin
        // Turbo", and with neither it suggests "Turbo". With 17 but not 16 it adds nothing.
        if (!setText.IsSetItem(16) || !setText.IsSetItem(17))
        {
            if (setText.IsSetItem(16))
            {
                s += "Set Twin Turbo";
                haveToSep = true;
            }
            else
            {
                if (!setText.IsSetItem(17))
                {
                    s += "Turbo";
                    haveToSep = true;
                }
            }
        }
        if (!setText.IsSetItem(13) && !setText.IsSetItem(14) && !setText.IsSetItem(15))
        {
            if (haveToSep)
            {
                s += ", ";
                haveToSep = false;
            }
            s += "Gearbox";
            haveToSep = true;
        }
        if (!setText.IsSetItem(21) && !setText.IsSetItem(22) && !setText.IsSetItem(23))
        {
            if (haveToSep)
            {
                s += ", ";
                haveToSep = false;
            }
            s += "Tires";
            haveToSep = true;
        }
        if (!setText.IsSetItem(24))
        {
            if (haveToSep)
            {
                s += ", ";
                haveToSep = false;
            }
            s += "Exhaust";
            haveToSep = true;
        }
        if (!setText.IsSetItem(25))
        {
            if (haveToSep)
            {
                s += ", ";
                haveToSep = false;
            }
            s += "Chip Tuning";
        }
        s += " or...\n      Buy new Engine)";
        Values.StringMessage = s;
        MC.SetMessage(12, Color.white,28,true,100);
    }

    /// <summary>
    /// Lights one tree lamp: index 7 is green and every other index is yellow, while i = 0 forces
    /// gray. The shader's _Intensity is set to i, so callers pass only 0 or 1. Changing the
    /// Material objects themselves changes every renderer that uses them.
    /// </summary>
    public void LightOnOff(int index, int i)
    {
        Material material = materials[index];
        if (index == 7)
        {
            material.color = Color.green;
        }
        else
        {
            material.color = Color.yellow;
        }
        if (i == 0)
        {
            material.color = Color.gray;
        }
        material.SetFloat("_Intensity", i);
    }

    /// <summary>
    /// Everything before the yield runs at once when the coroutine starts; only MC.FinishMenu waits
    /// the delay. The single race records bests locally and shows the finish label. Multiplayer
    /// sends results, updates bests and counts, then shows the result panel.
    /// </summary>
    IEnumerator hideAfter(float delay, bool isUpdate)
    {
        if (Values.raceMode == -2)
        {
            RecordBest();
            FinishLabel.GetComponent<SetText>().ShowResult(carTimerToFinish, carTimer2ToFinish, timeTo100, timeTo500, maxSpeed1, isUpdate, timeTo200);
        }
        else
        {
            // Fields in order: finish time, 0–100, 100–200, 500 m, max speed, then timeTo200
            // again, separated by '?'.
            string toSend = carTimerToFinish + "?" + timeTo100 + "?" + timeTo200 + "?" + timeTo500 + "?" + maxSpeed1 + "?" + timeTo200;
            GetComponent<MultiPlayer>().sendValueStr(0, toSend, Values.PlayerName);
            PostTheBestOnline();
            CountRace();
            Values.mainController.GObj[2].GetComponent<SetText>().ShowResult(carTimerToFinish, carTimer2ToFinish, timeTo100, timeTo500, maxSpeed1, isUpdate, timeTo200);
        }

        yield return new WaitForSeconds(delay);
        MC.FinishMenu();
    }
    /// <summary>
    /// Replaces each stored best when the new value is nonzero and better: a lower time or a higher
    /// speed. A 100–200 time is stored only if it is above 3 seconds. GetFloat returns 0 for a
    /// missing key, so the HasKey test is what lets the first time ever be saved.
    /// </summary>
    public void PostTheBestOnline()
    {
        float best100 = 0, best200 = 0, best500 = 0, bestSpeed = 0;

        if (timeTo100 != 0)
        {
            if (PlayerPrefs.GetFloat("best0_100") >= timeTo100 || !PlayerPrefs.HasKey("best0_100"))
            {
                PlayerPrefs.SetFloat("best0_100", timeTo100);
                best100 = timeTo100;
            }
        }

        if (timeTo200 != 0)
        {
            if (PlayerPrefs.GetFloat("best100_200") >= timeTo200 || !PlayerPrefs.HasKey("best100_200"))
            {
                if (timeTo200 > 3)
                {
                    PlayerPrefs.SetFloat("best100_200", timeTo200);
                    best200 = timeTo200;
                }
            }
        }

        if (timeTo500 != 0)
        {
            if (PlayerPrefs.GetFloat("best500m") >= timeTo500 || !PlayerPrefs.HasKey("best500m"))
            {
                PlayerPrefs.SetFloat("best500m", timeTo500);
                best500 = timeTo500;
            }
        }

        if (maxSpeed1 != 0)
        {
            if (PlayerPrefs.GetFloat("bestSpeed") <= maxSpeed1 || !PlayerPrefs.HasKey("bestSpeed"))
            {
                PlayerPrefs.SetFloat("bestSpeed", maxSpeed1);
                bestSpeed = maxSpeed1;
            }
        }
    }
    /// <summary>
    /// Uses the same comparison rules as PostTheBestOnline. Each new record is also copied into the
    /// matching Values.toPost field for later use.
    /// </summary>
    public void RecordBest()
    {
        if (timeTo100 != 0)
        {
            if (PlayerPrefs.GetFloat("best0_100") >= timeTo100 || !PlayerPrefs.HasKey("best0_100"))
            {
                PlayerPrefs.SetFloat("best0_100", timeTo100);
                Values.toPostTime100 = timeTo100;
            }
        }

        if (timeTo200 != 0)
        {
            if (PlayerPrefs.GetFloat("best100_200") >= timeTo200 || !PlayerPrefs.HasKey("best100_200"))
            {
                if (timeTo200 > 3)
                {
                    PlayerPrefs.SetFloat("best100_200", timeTo200);
                    Values.toPostTime200 = timeTo200;
                }
            }
        }

        if (timeTo500 != 0)
        {
            if (PlayerPrefs.GetFloat("best500m") >= timeTo500 || !PlayerPrefs.HasKey("best500m"))
            {
                PlayerPrefs.SetFloat("best500m", timeTo500);
                Values.toPostTime500 = timeTo500;
            }
        }

        if (maxSpeed1 != 0)
        {
            if (PlayerPrefs.GetFloat("bestSpeed") <= maxSpeed1 || !PlayerPrefs.HasKey("bestSpeed"))
            {
                PlayerPrefs.SetFloat("bestSpeed", maxSpeed1);
                Values.toPostMaxSpeed = maxSpeed1;
            }
        }
    }
    void OnApplicationQuit()
    {
    }
    /// <summary>
    /// Counts each online race once, with isLastRaceRecorded as the guard. A TimeMultiRaceCarFinish
    /// of 0, meaning no remote finish time arrived first, counts as a win and pays MoneyIfWin.
    /// Anything else is a loss. All three counters are then saved.
    /// </summary>
    private void CountRace()
    {
        if (!Values.isLastRaceRecorded)
        {
            Values.isLastRaceRecorded = true;
            Values.OnlineRaceCount++;
            if (Values.TimeMultiRaceCarFinish == 0)
            {
                Values.OnlineRaceWin++;
                Values.UpdateMoney(Values.MoneyIfWin);
            }
            else
            {
                Values.OnlineRaceLose++;
                Values.UpdateMoney(-Values.MoneyIfLose);
            }
            PlayerPrefs.SetInt("OnlineRaceWin", Values.OnlineRaceWin);
            PlayerPrefs.SetInt("OnlineRaceCount", Values.OnlineRaceCount);
            PlayerPrefs.SetInt("OnlineRaceLose", Values.OnlineRaceLose);
        }
    }
    /// <summary>
    /// Free-drive demo of the tree. Staging lights go on at 0 s, amber 4, 5 and 6 follow at 3, 4
    /// and 5 s, green comes at 6 s and everything resets at 9 s. Each step checks raceMode 0 again,
    /// so leaving free drive ends the chain. The steps are called by name through Invoke, so
    /// renaming them breaks the sequence.
    /// </summary>
    public void TreeControllFreeDrive()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(0, 1);
            LightOnOff(1, 1);
            LightOnOff(2, 1);
            LightOnOff(3, 1);
            LightOnOff(1, 1);
            LightOnOff(0, 1);
            LightOnOff(3, 1);
            LightOnOff(2, 1);
            Invoke("firstState", 3);
        }


    }

    void firstState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(4, 1);
            Invoke("SecondState", 1);
        }


    }
    void SecondState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(5, 1);
            LightOnOff(4, 0);
            Invoke("ThridState", 1);
        }


    }
    void ThridState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(6, 1);
            LightOnOff(5, 0);
            Invoke("FourthState", 1);
        }


    }
    void FourthState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(7, 1);
            LightOnOff(6, 0);
            LightOnOff(0, 0);
            LightOnOff(1, 0);
            LightOnOff(2, 0);
            LightOnOff(3, 0);
            Invoke("LastState", 3);
        }

    }
    /// <summary>
    /// Ends the demo and clears isStartedTreeStates, the flag shared through Values.
    /// </summary>
    void LastState()
    {
        if (Values.raceMode == 0)
        {
            ResetLights();
            Values.isStartedTreeStates = false;
        }
    }
    /// <summary>
    /// Hands a multiplayer restart to MainController's MultiPlayer component.
    /// </summary>
    public void RestartMultiRacing()
    {
        MC.multiPlayer.LoadMultiRace();
    }
    /// <summary>
    /// Switches every lamp off (gray, intensity 0), then leaves its colour white. Lamps therefore
    /// end up white with zero intensity.
    /// </summary>
    public void ResetLights()
    {
        int c = 0;
        foreach (var item in materials)
        {
            LightOnOff(c, 0);
            c++;
            item.color = Color.white;
        }
    }

}

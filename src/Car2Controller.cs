/*
 * Each frame, while car2 exists, raceMode is -2 and the race has started, reads four shared
 * trigger flags and may shift the car's row (1 to 4) one step. SetRowCar2 records the row in i and
 * gives the car's MouseCarController the matching target list. After the row checks, four trigger
 * transforms are moved to entry current_Index + toAdd of each list.
 */
using UnityEngine;

public class Car2Controller : MonoBehaviour
{
    public Transform row1Trigger;
    public Transform row2Trigger;
    public Transform row3Trigger;
    public Transform row4Trigger;

    public int toAdd;
    public int current_Index;

    // this is the index of the actual row in which the car si
    public int i = 1;
    // Use this for initialization
    void Start()
    {
        SetRowCar2(i);
    }

    /// <summary>
    /// Row 1 maps to targetsLeft, 2 to targetsMiddle3, 3 to targetsMiddle2 and 4 to targetsRight;
    /// any other value changes no targets.
    /// </summary>
    public void SetRowCar2(int row)
    {
        if (Values.car2 != null)
        {
            MouseCarController mcc = Values.car2.GetComponent<MouseCarController>();
            if (row == 1)
            {
                mcc.targets = Values.mainController.CT.targetsLeft;
            }
            else if (row == 2)
            {
                mcc.targets = Values.mainController.CT.targetsMiddle3;
            }
            else if (row == 3)
            {
                mcc.targets = Values.mainController.CT.targetsMiddle2;
            }
            else if (row == 4)
            {
                mcc.targets = Values.mainController.CT.targetsRight;
            }
        }
        // i is updated even when car2 is null, so row tracking continues without a car.
        i = row;
    }


    // Update is called once per frame
    void Update()
    {
        ChoosingPath();
    }

    void ChoosingPath()
    {
        bool t1 = Values.isTriggering1;
        bool t2 = Values.isTriggering2;
        bool t3 = Values.isTriggering3;
        bool t4 = Values.isTriggering4;

        if (Values.car2 != null && Values.raceMode == -2 && Values.RaceStarted)
        {
            // These checks are not else-if, so one frame can cascade: row 1 with t1 and t2 set
            // goes to 2, then the row 2 block runs too.
            if (i == 1 && t1)
            {
                SetRowCar2(2);
            }

            if (i == 2 && t2)
            {
                // With neither neighbour flag set, yaw decides: 90 degrees moves to row 3, 180
                // degrees to row 1.
                if (!t1 && !t3)
                {
                    float angle = Values.car2.transform.eulerAngles.y;

                    if (angle < 116f)
                    {
                        SetRowCar2(3);
                    }
                    else
                    {
                        SetRowCar2(1);
                    }
                }
                else if (!t1)
                {
                    SetRowCar2(1);
                }
                else
                {
                    SetRowCar2(3);
                }

            }

            if (i == 3 && t3)
            {
                // Same rule one row higher: yaw under 116 goes to row 4, otherwise row 2.
                if (!t2 && !t4)
                {
                    float angle = Values.car2.transform.eulerAngles.y;

                    if (angle < 116f)
                    {
                        SetRowCar2(4);
                    }
                    else
                    {
                        SetRowCar2(2);
                    }
                }
                else if (!t2)
                {
                    SetRowCar2(2);
                }
                else
                {
                    SetRowCar2(4);
                }

            }

            if (i == 4 && t4)
                SetRowCar2(3);

            // One index is used for all four lists, so it must be in range for each.
            row1Trigger.transform.position = (Values.mainController.CT.targetsLeft)[(current_Index + toAdd)];
            row2Trigger.transform.position = (Values.mainController.CT.targetsMiddle3)[(current_Index + toAdd)];
            row3Trigger.transform.position = (Values.mainController.CT.targetsMiddle2)[(current_Index + toAdd)];
            row4Trigger.transform.position = (Values.mainController.CT.targetsRight)[(current_Index + toAdd)];
        }
    }
}

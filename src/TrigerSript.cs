/*
 * A lane trigger that sets one of Values.isTriggering1–4, chosen by row. The flag becomes true
 * when a TrafficCar-tagged collider enters and false when one exits, but only while
 * Values.RaceStarted.
 */
using UnityEngine;

public class TrigerSript : MonoBehaviour {

    public int row;

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Rows outside 1–4 change nothing. The flag is a plain bool, so with two cars inside, the
    /// first exit clears it.
    /// </summary>
    void setBool(bool input)
    {
        if (Values.RaceStarted)
        {
            if (row == 1)
            {
                Values.isTriggering1 = input;
            }
            else if (row == 2)
            {
                Values.isTriggering2 = input;

            }
            else if (row == 3)
            {
                Values.isTriggering3 = input;

            }
            else if (row == 4)
            {
                Values.isTriggering4 = input;

            }
        }
    }
	
    void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "TrafficCar")
        {
            setBool(false);
            print("traffic car exit");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "TrafficCar")
        {
            setBool(true);
            print("traffic car entered");
        }
    }
}

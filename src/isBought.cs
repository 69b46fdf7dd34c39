/*
 * Reads saved preferences to mark an upgrade sprite as bought (green) or not bought (gray) for the
 * current car.
 */
using UnityEngine;

public class isBought : MonoBehaviour {
	public   bool bought;
	public   int ThisPrice;
	// Use this for initialization
	void Awake () {
	}
		void Start () {
	}

	public void updateStat(){
		// The key is the object's name plus the car index, so object "5" with car 2 reads "5_2". A
		// missing key reads 0, which means gray.
		int isBgtht = 	PlayerPrefs.GetInt (int.Parse(this.gameObject.name)+"_"+Values.CurrentCarIndex);

		int isSet16 =  PlayerPrefs.GetInt ("isSet16Car"+Values.CurrentCarIndex);
		int isSet17 =  PlayerPrefs.GetInt ("isSet17Car"+Values.CurrentCarIndex);
		int isSet28 =  PlayerPrefs.GetInt ("isSet28Car"+ Values.CurrentCarIndex);
		// Object 27 stays visible only while option 16, 17 or 28 is saved as set for this car.
		if (int.Parse(this.gameObject.name) == 27) {
			if (isSet16 == 1 ||isSet17 == 1 || isSet28 == 1) {
				this.gameObject.SetActive (true);
			} else {
				this.gameObject.SetActive (false);
			}
		}

		if (isBgtht == 1) {
			bought = true;
			GetComponent<UISprite> ().enabled = true;
			GetComponent<UISprite> ().color = Color.green;
		} else {
			GetComponent<UISprite> ().enabled = true;
			GetComponent<UISprite> ().color = Color.gray;
			bought = false;
		}
	}
  }

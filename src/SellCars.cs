/*
 * Runs the car shop screen, keeping the previous, current and next shop cars instantiated over
 * five placeholder slots that are reused in turn. Start turns scene markers into stored positions.
 * Initialize builds the first window from the saved shop index. NextCar and PreviousCar slide that
 * window, loading and destroying cars and refreshing the stats label through SetTable. LateUpdate
 * animates the camera and the shown car only while Values.menuIndex is 8, and BuyCar puts the
 * shown car into the first empty slot of Values.cars, charges its price and returns to the main
 * menu.
 */
using System;
using UnityEngine;

public class SellCars : MonoBehaviour
{
	public GameObject[] carsForSell;
	public Vector3 camPos;
	public Transform PlaceCamPos;
	/// <summary>
	/// Filled in Start from placeCarToCreate, so both arrays need the same length and at least five
	/// entries, because five markers are spawned at the first five positions.
	/// </summary>
	public Vector3[] posToCreate;
	public Transform[] placeCarToCreate;
	public Vector3[] posToText;
	public int speed=3;
	public int CarsNumber;
	private int currentCarIndexToShow;
	private int indexPosToCreate;
	/// <summary>
	/// Maps each shop index to a slot in posToCreate, cycling 0 to 4.
	/// </summary>
	private int[] indexes;
	public Quaternion target;
	public Vector3 poitToFolllow;
	public UILabel labelCarChar;
	private SetCar SC;
	private MainController mainControll;
	private CarCameras cc;
	private string nl = "\n";
	public float diff=0;

	void Start ()
	{
		cc = GetComponent<CarCameras> ();
		SC = GetComponent<SetCar> ();
		mainControll = GetComponent<MainController> ();
		// Sized by CarOrder while the other loops run to CarsNumber, so CarsNumber must not exceed
		// CarOrder.Length.
		carsForSell = new GameObject[SC.CarOrder.Length];
		indexes = new int[CarsNumber];
		int k = 0;

		// The placeholder transforms are read once and then destroyed; only camPos and posToCreate
		// keep their positions.
		camPos = PlaceCamPos.transform.position;
		Destroy (PlaceCamPos.gameObject);
		for (int i=0;i<posToCreate.Length;i++) {
			posToCreate [i] = placeCarToCreate [i].transform.position;
			Destroy (placeCarToCreate [i].gameObject);
		}

		k = 0;
		// Example: CarsNumber 7 gives indexes 0,1,2,3,4,0,1, so any three neighbouring shop cars
		// land in different slots.
		for (int i=0;i<CarsNumber;i++) {
			indexes [i] = k;
			k++;
			if (k > 4) {
				k = 0;
			}
		}
		
		for (int i=0; i<5; i++) {
			GameObject ob= Instantiate (Resources.Load ("round", typeof(GameObject))) as GameObject;
			ob.transform.position = posToCreate [i];
		}
		
	}

	/// <summary>
	/// Destroys the shop instances, which the null checks in NextCar and PreviousCar then treat as
	/// absent.
	/// </summary>
	public void ClearAll ()
	{
		for (int i=0; i<CarsNumber; i++) {
			if (carsForSell [i] != null) {
				Destroy (carsForSell [i]);	
			}
		}
	}

	void LateUpdate ()
	{
		if (Values.menuIndex == 8) {// 8th menu index is the car buying menu
			if (carsForSell [currentCarIndexToShow] != null) {
				// The camera turns toward the shown car and slides toward poitToFolllow, the
				// midpoint that Initialize, NextCar and PreviousCar set between that car and the
				// camera.
				target = Quaternion.LookRotation (carsForSell [currentCarIndexToShow].transform.position - transform.position);
				transform.rotation = Quaternion.Slerp (transform.rotation, target, Time.deltaTime * speed);
				transform.position=Vector3.Slerp(transform.position,poitToFolllow,speed*Time.deltaTime);
				// With no touch the car idles, its yaw eased toward one degree more each frame, so
				// it slowly spins.
				if (Input.touchCount == 0) {
					diff=0;
					Transform t= carsForSell [currentCarIndexToShow].transform;
					t.eulerAngles = Vector3.Lerp (t.eulerAngles, new Vector3 (0, t.eulerAngles.y + 1, 0), 25f * Time.deltaTime);
				}
			}	
			// While CarCameras reports a drag, the car's yaw is set straight to the negated
			// xAngle; diff is taken once per drag and reset to 0 when touches end.
			if (Input.touchCount > 0 && cc.isbegan) {
				Vector3 v= carsForSell [currentCarIndexToShow].transform.eulerAngles;
				if(diff==0){
					diff=cc.xAngle+v.y;
				}
				v.y = -cc.xAngle;
				carsForSell [currentCarIndexToShow].transform.eulerAngles =v;
			}
		}
	}

	public void Initialize ()
	{
		int lastCarInCarShop = PlayerPrefs.GetInt ("lastCarSellCar", 0);  
		// At the last shop car, button 4 is shown straight away.
		if (lastCarInCarShop + 1 == CarsNumber) {
			mainControll.buttons [4].SetActive (true);
		}
		transform.position = camPos;

		// Example with CarsNumber 8: saved 0 spawns cars 0 and 1; saved 7 spawns cars 6 and 7 at
		// slots 1 and 2; saved 4 spawns cars 3, 4 and 5 at slots 3, 4 and 0. The first branch
		// needs at least two entries in CarOrder.
		if (lastCarInCarShop == 0) {
			carsForSell [0] = Instantiate (Resources.Load (SC.CarOrder [0].ToString (), typeof(GameObject))) as GameObject;
			carsForSell [1] = Instantiate (Resources.Load (SC.CarOrder [1].ToString (), typeof(GameObject))) as GameObject;
			carsForSell [0].transform.position = posToCreate [0];
			carsForSell [1].transform.position = posToCreate [1];
			transform.LookAt(posToCreate[0]);
			currentCarIndexToShow = 0;
			indexPosToCreate = 0;
			mainControll.buttons [3].SetActive (true);
		} else if (lastCarInCarShop == CarsNumber - 1) {
			carsForSell [lastCarInCarShop - 1] = Instantiate (Resources.Load (SC.CarOrder [lastCarInCarShop - 1].ToString (), typeof(GameObject))) as GameObject;
			carsForSell [lastCarInCarShop] = Instantiate (Resources.Load (SC.CarOrder [lastCarInCarShop].ToString (), typeof(GameObject))) as GameObject;
			carsForSell [lastCarInCarShop - 1].transform.position = posToCreate [indexes[lastCarInCarShop - 1]];
			carsForSell [lastCarInCarShop].transform.position = posToCreate [indexes[lastCarInCarShop]];
			transform.LookAt(posToCreate[indexes[lastCarInCarShop]]);
			currentCarIndexToShow = lastCarInCarShop;
		} else {
			carsForSell [lastCarInCarShop - 1] = Instantiate (Resources.Load (SC.CarOrder [lastCarInCarShop - 1].ToString (), typeof(GameObject))) as GameObject;
			carsForSell [lastCarInCarShop] = Instantiate (Resources.Load (SC.CarOrder [lastCarInCarShop].ToString (), typeof(GameObject))) as GameObject;
			carsForSell [lastCarInCarShop + 1] = Instantiate (Resources.Load (SC.CarOrder [lastCarInCarShop + 1].ToString (), typeof(GameObject))) as GameObject;
			carsForSell [lastCarInCarShop - 1].transform.position = posToCreate [indexes[lastCarInCarShop - 1]];
			carsForSell [lastCarInCarShop].transform.position = posToCreate [indexes[lastCarInCarShop]];
			carsForSell [lastCarInCarShop + 1].transform.position = posToCreate [indexes[lastCarInCarShop + 1]];
			transform.LookAt(posToCreate[indexes[lastCarInCarShop]]);
			currentCarIndexToShow = lastCarInCarShop;
		}
		hideButtons ();
		
		// Uses the camera position already reset to camPos above, so this matches the camPos
		// midpoint used when browsing.
		poitToFolllow = (carsForSell [lastCarInCarShop].transform.position + transform.position) / 2f;
		SetTable (lastCarInCarShop);
	}

	public void NextCar ()
	{
		// Example with CarsNumber 8, moving from 3 to 4: car 5 is created at slot indexes[5] = 0
		// with a random yaw, and car 2 is destroyed, leaving cars 3, 4 and 5.
		if (currentCarIndexToShow + 1 < CarsNumber) {
			currentCarIndexToShow = currentCarIndexToShow + 1;
			if (currentCarIndexToShow > 0 && currentCarIndexToShow + 1 != CarsNumber) {
				if (carsForSell [currentCarIndexToShow + 1] == null) {
					Vector3 pos = posToCreate [indexes[currentCarIndexToShow + 1]];
					Vector3 rot = new Vector3 (0, (float)UnityEngine.Random.Range (0, 360), 0);
					carsForSell [currentCarIndexToShow + 1] = Instantiate (Resources.Load ("" + SC.CarOrder [currentCarIndexToShow + 1], typeof(GameObject)), pos, Quaternion.Euler (rot)) as GameObject;	
				}

				if (currentCarIndexToShow > 1) { // destroy carsForSell that are far left
					Destroy (carsForSell [currentCarIndexToShow - 2]);
				}
			}
			// Reaching the last car needs no preload; only the car two places left is removed.
			if (currentCarIndexToShow + 1 == CarsNumber) { // destroy carsForSell that are far left
				Destroy (carsForSell [currentCarIndexToShow - 2]);
			}
			poitToFolllow = (carsForSell [currentCarIndexToShow].transform.position + camPos) / 2f;
			SetTable (currentCarIndexToShow);
		}
		hideButtons ();
	}

	/// <summary>
	/// Button 4 is hidden on the first car and button 3 on the last, with both shown in between.
	/// Button 5 is shown only while Values.car refers to an object.
	/// </summary>
	public void hideButtons ()
	{
		if (currentCarIndexToShow == 0) {
			mainControll.buttons [4].SetActive (false);
		} else if (currentCarIndexToShow == CarsNumber - 1) {
			mainControll.buttons [3].SetActive (false);
			mainControll.buttons [4].SetActive (true);
		} else {
			mainControll.buttons [3].SetActive (true);
			mainControll.buttons [4].SetActive (true);
		}
		if (Values.car) {
			mainControll.buttons [5].SetActive (true);
		} else {
			mainControll.buttons [5].SetActive (false);
		}

		// When CarsNumber is 1, index 0 is both first and last; the first branch hides button 4
		// and this check shows it again.
		if (CarsNumber == currentCarIndexToShow + 1) {
			mainControll.buttons [4].SetActive (true);
		}
	}

	public void PreviousCar ()
	{
		if (currentCarIndexToShow != 0) {
			currentCarIndexToShow = currentCarIndexToShow - 1;
			// Example moving from 4 to 3 with CarsNumber 8: car 5 is destroyed and car 2 is
			// created at slot indexes[2] = 2.
			if (currentCarIndexToShow + 2 < CarsNumber) {
				if (carsForSell [currentCarIndexToShow + 2]) {
					Destroy (carsForSell [currentCarIndexToShow + 2]);
					indexPosToCreate = indexPosToCreate - 1;
				}
			}
			if (currentCarIndexToShow != 0) {
				if (carsForSell [currentCarIndexToShow - 1] == null) {
					Vector3 pos = posToCreate [indexes[currentCarIndexToShow - 1]];
					Vector3 rot = new Vector3 (0, (float)UnityEngine.Random.Range (0, 360), 0);
					carsForSell [currentCarIndexToShow - 1] = Instantiate (Resources.Load ("" + SC.CarOrder [currentCarIndexToShow - 1], typeof(GameObject)), pos, Quaternion.Euler (rot)) as GameObject;		
				}
			}
			poitToFolllow = (carsForSell [currentCarIndexToShow].transform.position + camPos) / 2f;
			SetTable (currentCarIndexToShow);
		}
		hideButtons ();
	}

	/// <summary>
	/// Loads the car after the shown one at its cycled slot with a random yaw, so
	/// currentCarIndexToShow + 1 must be below CarsNumber.
	/// </summary>
	private void LoadCar ()
	{
		Vector3 pos = posToCreate [indexes[currentCarIndexToShow + 1]];
		Vector3 rot = new Vector3 (0, (float)UnityEngine.Random.Range (0, 360), 0);
		carsForSell [currentCarIndexToShow + 1] = Instantiate (Resources.Load ("" + SC.CarOrder [currentCarIndexToShow + 1], typeof(GameObject)), pos, Quaternion.Euler (rot)) as GameObject;		
	
	}

	public void SetTable (int i)
	{

		
		// SetCar fills the Values fields read below for the given shop index.
		SC.setCarValues (SC.CarOrder [i], null);
		
		
		Values.price = Values.carPrice (i);
		string str = "Manual";
		if (!Values.isManual) {
			str = "Auto";
		}
		// One stat per line; "C0" formats the price as currency with no decimals in the current
		// culture.
		labelCarChar.text = Values.price.ToString ("C0") + nl + Values.hp + "hp" + nl + Values.torque + "Nm" + nl + "Gears:" + Values.maxGear + nl + Values.drivingWheel.ToString () + nl + str + nl + "Mass:" + Values.mass + nl + "Cd:" + Values.Cd+nl+"Turbo:"+Values.hasTurbo;

	}

	public void BuyCar ()
	{
		// The money check comes first, so a full garage with too little money reports the money
		// message.
		if (Values.price <= Values.money) {
			if (isFreeSpace ()) {
				mainControll.CT.car_number = 0;
				int CurrentCarShopIndex = currentCarIndexToShow;// getting the current index of shop car
				// Saving the bought index makes Initialize reopen the shop at this car.
				PlayerPrefs.SetInt ("lastCarSellCar", CurrentCarShopIndex);
				int i = 0;
				Vector3[] pos = mainControll.mainMenuCarPos;
				// Occupied slots before the first empty one are moved to their menu positions, and
				// the first null slot takes the new car.
				foreach (GameObject c in Values.cars) {
					if (c == null) {
						int num = PlayerPrefs.GetInt ("CarNumbers", 1);
						PlayerPrefs.SetInt ("CarNumbers", num + 1);
						Values.menuIndex = 0; // setting the main menu index so that the scene gets loaded
						Values.CurrentCarIndex = i; // setting the car index where we want to store our new bought car
						SC.ClearCarValues (i);
						
						PlayerPrefs.SetInt ("OIndex" + i, CurrentCarShopIndex);

						Values.cars [i] = SC.initilize (SC.CarOrder [CurrentCarShopIndex], false);
						// Turbo values 1, 2 and 3 each set exactly one of the keys 16, 17 and 28
						// to 1 for this slot; any other value writes none of them.
						if (Values.hasTurbo == 1) {
							PlayerPrefs.SetInt ("isSet" + 16 + "Car" + Values.CurrentCarIndex, 1);
							PlayerPrefs.SetInt ("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
							PlayerPrefs.SetInt ("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
						} else if (Values.hasTurbo == 2) {
							PlayerPrefs.SetInt ("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
							PlayerPrefs.SetInt ("isSet" + 17 + "Car" + Values.CurrentCarIndex, 1);
							PlayerPrefs.SetInt ("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
						} else if (Values.hasTurbo == 3) {
							PlayerPrefs.SetInt ("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
							PlayerPrefs.SetInt ("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
							PlayerPrefs.SetInt ("isSet" + 28 + "Car" + Values.CurrentCarIndex, 1);
						}

						Values.car.transform.position = pos [i]; // move it to the right place
						SC.SaveColors ();// save the default colors to car
						Values.car.transform.LookAt (mainControll.mainMenuCamPos);
						// Unity's integer Random.Range excludes its maximum, so the extra yaw is
						// from -30 to 29 degrees.
						int roatAngle = UnityEngine.Random.Range (-30, 30);
						// The price is read again from the shop index before UpdateMoney subtracts
						// it.
						Values.price = Values.carPrice (CurrentCarShopIndex);
						Values.UpdateMoney (-Values.price);
						Vector3 v = Values.car.transform.eulerAngles;
						v.y = v.y + roatAngle;
						Values.car.transform.eulerAngles = v; // add a random rotation of the car

						SC.saveTransmission (Values.cars [i]); // saving the transmission of the new car

						SC.SaveCarValues ();// saving the car values
						mainControll.UpdateReference ();// because car is new we need to update all our references to it
						mainControll.PrevMenuIndex = 8;
						mainControll.Back ();
						break;
					}
					c.transform.position = pos [i];
					i = i + 1;
				}
				// isFreeSpace has already found a null slot, so the loop always breaks and i is
				// the slot given to the new car.
				SC.ChangeCar (i);	
			} else {
				Values.OkButtonIndex = 2; // not enough space
				mainControll.NotEnoughMoney ();
				mainControll.menuIndex = 8;
			}
		} else {
			Values.OkButtonIndex = 1; // not enough money
			mainControll.NotEnoughMoney ();
		}
		hideButtons ();
	}

	/// <summary>
	/// Returns true on the first null slot in Values.cars; an empty array returns false.
	/// </summary>
	public bool isFreeSpace ()
	{
		foreach (GameObject c in Values.cars) {
			if (c == null) {
				return true;
			}
		}
		return false;
	}
}

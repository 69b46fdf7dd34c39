/*
 * Manages the player's garage of cars: it builds each owned car from a Resources prefab, applies
 * the stock specs for its model, then layers the tuning saved in PlayerPrefs on top. It also
 * drives the garage's on-screen controls, wheel models, paint, center of mass editing, and the
 * export of car data as '?'-separated strings. Awake runs first: it migrates saved model indices
 * once, fills the slot arrays, builds a car for every saved slot and reselects the last car used.
 * State is shared through static Values fields such as car, cars, CurrentCarIndex and wheelToSet.
 * Most per-slot PlayerPrefs keys are formed from Values.CurrentCarIndex, so callers must set that
 * index before initilize, SetWheelScale, SaveCarValues or saveTransmission run. Cars live in
 * Values.cars by slot; the selected one is Values.car.
 */
using System;
using UnityEngine;

/// <summary>
/// Several methods fetch MainController, MenuControl, CreatTraffic, AssetLoader, HSController and
/// CarCameras with GetComponent on this same GameObject, so those components must sit beside this
/// one.
/// </summary>
public class SetCar : MonoBehaviour	
{
	/// <summary>
	/// Spawn position and Euler rotation used by initilize when it instantiates a single-player
	/// car.
	/// </summary>
	public Vector3 InititialCarPos;
	public Vector3 InititialCarRot;
	/// <summary>
	/// These control textures are handed to every car's MobileCarController by SetTextures; analog,
	/// left, right and AutoManualShifting are also shown or hidden by setSteerings, SetFollowOneRow
	/// and GUIset.
	/// </summary>
	public GUITexture gas;
	public GUITexture brake;
	public GUITexture pause;
	public GUITexture clutch;
	public GUITexture shifter;

	public GUITexture trace;
	public GUITexture camera;

	public GUITexture handbrake;
	public GUITexture starter;
	public GUITexture up;
	public GUITexture down;
	public GUITexture analog;
	public GUITexture horn;
	public GUITexture headLights;
	public GUITexture left;
	public GUITexture right;
	public GUITexture AutoManualShifting;
	public Texture2D steeringWheelTexture;
	
	/// <summary>
	/// Maps the model index saved under "OIndex"+slot to the prefab number used in "car"+N; Awake
	/// replaces any inspector value with the 50-entry table.
	/// </summary>
	public int[] CarOrder;
	
	/// <summary>
	/// Read by SetFollowOneRow; Awake forces it on at startup.
	/// </summary>
	public UIToggle isFollowOneRowToggle;


	/// <summary>
	/// Cached MobileCarController; initilize, setCarValues and SaveCarValues each reassign it, so
	/// it refers to whichever car was processed last.
	/// </summary>
	private MobileCarController MB;
	/// <summary>
	/// The car object built or adopted by the latest initilize call.
	/// </summary>
	private GameObject car;
	/// <summary>
	/// Reassigned by initilize, setCarValues, SetWheelScale and SetWheel; SaveCarValues reads it
	/// without refreshing it, so it must already hold the Axles of Values.car when that runs.
	/// </summary>
	private Axles axles;
	private CarDynamics carDynamics;
	/// <summary>
	/// Set only by setCarValues and used there to write the stock mass.
	/// </summary>
	private Rigidbody rigidbody;

	
	//////Paint Stuff
	public Material DefaultMat;
	/// <summary>
	/// The color pickers and scroll bars are read by OnColorChanged, OnColorChangedWheel and the
	/// two shininess handlers.
	/// </summary>
	public GameObject CollorPicker;
	public GameObject CollorPickerWheel;
	public GameObject shininessCar;
	public GameObject shininessWheel;
	
	/// <summary>
	/// Template material; CreateMatWheel copies its shader and its "_Cube" texture into every new
	/// wheel material.
	/// </summary>
	public Material WMat;
	/// <summary>
	/// The wheel material most recently prepared by CreateMatWheel.
	/// </summary>
	private Material MatToSet;
	private MainController mainController;
	
	/// <summary>
	/// Download button, hidden as soon as an interior download starts.
	/// </summary>
	public GameObject DownloadInterier;
	/// <summary>
	/// When set in the inspector, Awake erases every PlayerPrefs key before anything else reads
	/// them, so the game starts from defaults.
	/// </summary>
	public bool DelateAllValues;
	
	/// <summary>
	/// Indexed by model number in SetSounds, so each engine array needs an entry for every model
	/// number that is spawned; only the first two skid clips are ever picked.
	/// </summary>
	public AudioClip[] engineThrottles;
	public AudioClip[] engineNoThrottles;
	public AudioClip[] exhaust;
	public AudioClip[] skids;
	
	/// <summary>
	/// Serves both as spawn points (entry i for CreateDrifterCar(i)) and, in array order, as the
	/// waypoint list handed to drift cars.
	/// </summary>
	public GameObject[] driftTargets;

	/// <summary>
	/// Garage UI handle whose local position maps to the car's center of mass through the factors
	/// 150 and 180.
	/// </summary>
	public Transform COGIcon;
	/// <summary>
	/// Per-slot center of mass read from the prefab's "COG" child when the car is built; ResetCog
	/// restores from here.
	/// </summary>
	public Vector3[] COGs;
	/// <summary>
	/// Number of garage slots; Awake sizes Values.cars and COGs with it.
	/// </summary>
	public int MaxCarForPlayer;
	/// <summary>
	/// The 41-entry order table, used only by newOreder50 to translate indices saved against it.
	/// </summary>
	private int [] oldOreder41;


	// Use this for initialization
	void Awake () 
	{
		// The wipe has to come before every PlayerPrefs read below, otherwise stale values would
		// already be loaded.
		if(DelateAllValues)
			PlayerPrefs.DeleteAll();
		
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		// The two literal tables map list positions to prefab numbers: the 50-entry B becomes
		// CarOrder, and the 41-entry A is kept only so newOreder50 can translate indices that were
		// saved against it.
		int[] A = new int[41]{20 ,37 , 23 ,33 , 2 , 40 , 39 , 0 , 11 ,29 ,1 , 6 ,30 ,38 , 21, 12 , 9 , 7 , 31, 36, 4 , 17 , 8, 35 , 26 , 5 , 3, 15 , 28 , 22 , 13 , 19 , 24 , 34, 18 , 14 , 10 , 25 ,16, 27 , 32};
		int[] B = new int[50]{44, 37, 48, 33, 46, 40, 43, 2, 23, 20, 39, 41, 47, 11, 0, 49, 29, 45, 6, 30, 1, 38, 12, 21, 9, 7, 31, 4, 36, 
			8, 17, 5, 15, 35, 3, 28, 13, 19, 24, 26, 22, 18, 34, 14, 10, 16, 42, 25, 27, 32 };
		CarOrder = B;
		oldOreder41 = A;
		// One-time migration of saved model indices, guarded by a flag that NewCarsOrderCheck sets
		// itself; it has to run before CreatePlayerCars reads the "OIndex" keys.
		if(PlayerPrefs.GetInt("isCheckedForNewCarOrder50", 0)== 0)
		{
	
			NewCarsOrderCheck();
		}
		
		// Clears the drag flags so color-picker events do not repaint a car until a drag has
		// begun.
		Values.ColorChangeStartedWheel = false;
		Values.ColorChangeStarted = false;
		mainController = GetComponent<MainController>();
		Values.mainController = mainController;

		// "lastCar" is read before any car is built because CreatePlayerCars calls ChangeCar for
		// each slot, and ChangeCar overwrites "lastCar".
		int activeCar = PlayerPrefs.GetInt("lastCar", 0);
		Values.SWsensitivity = PlayerPrefs.GetFloat("SWsensitivity", 300f);
        // Both arrays are sized before building, since CreatePlayerCars and setCogs index them by
        // slot. InitilizeMenuCarPos is called before any car exists, because ChangeCar reads
        // mainMenuCarPos for every occupied slot through SetToPos.
        Values.cars = new GameObject[MaxCarForPlayer];
		COGs = new Vector3[MaxCarForPlayer];
		mainController.InitilizeMenuCarPos();
	 
		// Building selects each new car in turn, so ChangeCar(activeCar) afterwards restores the
		// selection saved in "lastCar".
		CreatePlayerCars();
        ChangeCar(activeCar);
		
		// Records the analog stick's starting height for use elsewhere through Values.
		Values.analog_y_pos = analog.transform.position.y;
		// Follow-one-row mode is forced on at each start, and SetFollowOneRow then applies it to
		// the controls and the current car.
		isFollowOneRowToggle.value = true;
		SetFollowOneRow();
    }
	/// <summary>
	/// Translates a model index saved against oldOreder41 into a position in CarOrder. It reads the
	/// prefab number at oldOreder41[input], then searches CarOrder linearly for the same number and
	/// returns that position. If the number is absent it returns 0; an input outside 0..40 throws
	/// IndexOutOfRangeException.
	/// </summary>
	private int newOreder50(int input)
	{
		int input41 = oldOreder41[input];
		for(int i = 0; i < CarOrder.Length; i++)
		{
			if (CarOrder[i] == input41)
			{
				return i;
			}
		}
		return 0;
	}
	/// <summary>
	/// Sets the on-screen controls for the current car and Values.steering. Steering mode 2 shows
	/// the analog stick's parent and mode 3 shows the left/right buttons; every other value hides
	/// both. Race modes 4 and -2 are checked last, so they override the shifting choice made above.
	/// </summary>
	private void setSteerings()
	{
		// For an automatic car the toggle is shown and AutoShiftingSetting(true) also hides the
		// UpDown buttons. For a manual car only the flag is cleared; UpDown is left as it was.
		if(!Values.car.GetComponent<MobileCarController>().isManual)
		{
			AutoManualShifting.gameObject.SetActive(true);
			AutoShiftingSetting(true);
		}
		else
		{
			AutoManualShifting.gameObject.SetActive(false);
			Values.AutoShifting = false;
		}
			
		if(Values.steering != 2)
		{
			analog.gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			analog.gameObject.transform.parent.gameObject.SetActive(true);
		}
		
		if(Values.steering != 3)
		{
			left.gameObject.SetActive(false);
			right.gameObject.SetActive(false);
		}
		else
		{
			left.gameObject.SetActive(true);
			right.gameObject.SetActive(true);
		}
		
		// Whatever the car type, these race modes end with auto shifting off and the toggle
		// hidden.
		if(Values.raceMode == 4 || Values.raceMode == -2)
		{
			AutoShiftingSetting(false);
			AutoManualShifting.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Copies the toggle into Values.isFollowOneRow and shows mainController.CT.Pointer to match.
	/// When on, it hides the analog stick, shows left/right and sets isComp on the car. When off,
	/// it clears isComp and falls back to setSteerings to restore the controls of the chosen
	/// steering mode. Values.car is null-checked because no slot may hold a car.
	/// </summary>
	public void SetFollowOneRow()
	{
		Values.isFollowOneRow = isFollowOneRowToggle.value;
		mainController.CT.Pointer.gameObject.SetActive(Values.isFollowOneRow);
		if(Values.isFollowOneRow)
		{	
			analog.gameObject.transform.parent.gameObject.SetActive(false);
			// Both calls pass true, since this branch runs only when the flag is set.
			left.gameObject.SetActive(Values.isFollowOneRow);
			right.gameObject.SetActive(Values.isFollowOneRow);
			if(Values.car)
				Values.car.GetComponent<MobileCarController>().isComp = true;
		}
		else
		{
			if(Values.car)
			Values.car.GetComponent<MobileCarController>().isComp = false;
			setSteerings();
		}	
	}
	/// <summary>
	/// An argument of -1 restores the controls for the current steering mode; any other value hides
	/// every steering and shifting control and clears AutoShifting. In race mode -2 SetFollowOneRow
	/// then runs again, which can show left/right once more if the toggle is on.
	/// </summary>
	public void GUIset(int i)
	{
		if(i == -1)
		{
			setSteerings();
		}
		else
		{
			Values.AutoShifting = false;
			AutoManualShifting.gameObject.SetActive(false);
			left.gameObject.SetActive(false);
			right.gameObject.SetActive(false);
			analog.gameObject.transform.parent.gameObject.SetActive(false);
			if(Values.raceMode == -2)
				SetFollowOneRow();
		}
	}
	/// <summary>
	/// The flag is written first, then the saved model index of slots 0 to 4 is translated through
	/// newOreder50. A slot with no "OIndex" key reads the default -1 and is skipped; slots above 4
	/// are not translated here.
	/// </summary>
	private void NewCarsOrderCheck()
	{
		PlayerPrefs.SetInt("isCheckedForNewCarOrder50", 1);

		int index = PlayerPrefs.GetInt("OIndex" + 0, -1);
		if(index != -1)
		{
			PlayerPrefs.SetInt("OIndex" +  0, newOreder50(index));
		}
		
		index = PlayerPrefs.GetInt("OIndex" + 1, -1);
		if(index != -1)
		{
			PlayerPrefs.SetInt("OIndex" +  1, newOreder50(index));
		}
		
		index = PlayerPrefs.GetInt("OIndex" + 2, -1);
		if(index != -1)
		{
			PlayerPrefs.SetInt("OIndex" +  2, newOreder50(index));
		}
		
		index = PlayerPrefs.GetInt("OIndex" + 3, -1);
		if(index != -1)
		{
			PlayerPrefs.SetInt("OIndex" +  3, newOreder50(index));
		}
		
		index = PlayerPrefs.GetInt("OIndex" + 4, -1);
		if(index != -1)
		{
			PlayerPrefs.SetInt("OIndex" +  4, newOreder50(index));
		}
	}
	/// <summary>
	/// Fixed lookup from 0..22 to another index chain of if/else tests; any input outside that
	/// range, such as 23 or -1, returns 0. Example: input 3 returns 8.
	/// </summary>
	private int newOreder(int input)
	{		
		int result = 0;
		if (input == 0)
		{
			result = 0;
		}
		else if (input == 1)
		{
			result = 7 ;
		}
		else if (input == 2)
		{
			result = 4;
		}
		else if (input == 3)
		{
			result = 8;
		}
		
		else if (input == 4)
		{
			result = 10;
		}
		
		else if (input == 5)
		{
			result = 15 ;
		}
		else if (input == 6)
		{
			result = 11;
		}
		else if (input == 7)
		{
			result = 16;
		}
		else if (input == 8)
		{
			result = 14 ;
		}
		else if (input == 9)
		{
			result = 21;
		}
		else if (input == 10)
		{
			result = 25;
		}
		else if (input == 11)
		{
			result = 17;
		}
		else if (input == 12)
		{
			result = 22;
		}
		else if (input == 13)
		{
			result = 19;
		}
		else if (input == 14)
		{
			result = 26;
		}
		else if (input == 15)
		{
			result = 31;
		}
		else if (input == 16)
		{
			result = 34;
		}
		else if (input == 17)
		{
			result = 27;
		}
		else if (input == 18)
		{
			result = 29;
		}
		else if (input == 19)
		{
			result = 30;
		}
		else if (input == 20)
		{
			result = 36;
		}
		else if (input == 21)
		{
			result = 35;
		}
		else if (input == 22)
		{
			result = 38;
		}
		return result;
	}
	/// <summary>
	/// Builds a car for every slot that has an "OIndex" key and no car yet, so it can run again
	/// later without duplicating existing cars. Values.CurrentCarIndex is set to the slot before
	/// initilize because initilize reads all of that slot's saved keys through it. The prefab
	/// number is CarOrder[OIndex]. Each new car is then made active with ChangeCar(i), so after the
	/// loop the highest new slot is selected.
	/// </summary>
	public void CreatePlayerCars()
	{
		
		for(int i = 0; i < Values.cars.Length; i++)
		{
			
			if(PlayerPrefs.HasKey("OIndex" + i))
			{
				if(Values.cars[i] == null)
				{
					int index = PlayerPrefs.GetInt("OIndex" + i, 0);
					
					// Cleared so no earlier car's wheel material is carried into the new car;
					// initilize and toAfterStart both read this value.
					Values.CurrentWheelMat = null;  
					Values.CurrentCarIndex = i;



					Values.car = initilize(CarOrder[index], false);			
					Values.cars[i] = Values.car;
					// Rotation is zeroed before ChangeCar also zeroes it and places the car at its
					// menu spot.
					Values.cars[i].transform.eulerAngles = Vector3.zero;
					ChangeCar(i);
				}
			}
		}
	}
	/// <summary>
	/// Destroys every garage car except the active one and calls UnloadThisCarInterier on each
	/// first. The array entries are not cleared; Unity's overloaded null test reports them as null
	/// only once the destruction has completed.
	/// </summary>
	public void DestroyCars()
	{
		for(int i = 0; i < Values.cars.Length; i++)
		{
			if(Values.cars[i] != null )
			{
				if(Values.cars[i] != Values.car)
				{	
					UnloadThisCarInterier(Values.cars[i]);
					Destroy(Values.cars[i]);
				}
			}
		}
	}
	/// <summary>
	/// "CarNumbers" defaults to 1, and nothing happens unless the count is above 1, so the last car
	/// cannot be sold. The active car's saved values are cleared, then it is destroyed and its slot
	/// and Values.car are set to null. The second loop calls ChangeCar on every remaining slot in
	/// order, so the last occupied slot ends up active. Example: with cars left in slots 0, 2 and
	/// 3, slot 3 is selected.
	/// </summary>
	public void SellCar()
	{
		int count = PlayerPrefs.GetInt("CarNumbers", 1);
		if(count > 1)
		{
			PlayerPrefs.SetInt("CarNumbers", count - 1);
			for(int i = 0; i < Values.cars.Length; i++)
			{
				if(Values.cars[i] == Values.car)
				{
					// This must run while Values.CurrentCarIndex still names the sold slot, before
					// the loop below changes it through ChangeCar.
					ClearCarValues(Values.CurrentCarIndex);
					Destroy(Values.cars[i]);
					Values.cars[i] = null;
					Values.car  = null;
				}
			}

			for(int i = 0; i < Values.cars.Length; i++)
			{
				if(Values.cars[i] != null)
				{
					ChangeCar(i);
				}
			}
		}
	}
	/// <summary>
	/// Writes 0 to the 28 item flags of one slot. Example: carIndex 2 gives keys "isSet1Car2"
	/// through "isSet28Car2".
	/// </summary>
	private void ResetItemForCar(int carIndex)
	{
		for(int i = 1; i <= 28; i++)
		{
			PlayerPrefs.SetInt("isSet" + i + "Car" + carIndex, 0);
		}
	}
	/// <summary>
	/// Deletes one slot's saved tuning so a car later placed in that slot starts from its stock
	/// values, after MenuControl resets the slot's bought items. Gear ratio keys are removed for
	/// gear indices below "GearNumber", which defaults to 9 here. The item flags are zeroed last
	/// through ResetItemForCar.
	/// </summary>
	public void ClearCarValues(int i)
	{
		GetComponent<MenuControl>().ResetItmesToNotBought(i);
		
		PlayerPrefs.DeleteKey("OIndex" + i);
		PlayerPrefs.DeleteKey("finalRatio" + i);
		PlayerPrefs.DeleteKey("FsuspensionTravel" + i);
		PlayerPrefs.DeleteKey("RsuspensionTravel" + i);
		PlayerPrefs.DeleteKey("FsuspensionRate" + i);
		PlayerPrefs.DeleteKey("RsuspensionRate" + i);
		PlayerPrefs.DeleteKey("Fcamber" + i);
		PlayerPrefs.DeleteKey("Rcamber" + i);
		PlayerPrefs.DeleteKey("brake" + i);
		PlayerPrefs.DeleteKey("maxPower" + i);
		PlayerPrefs.DeleteKey("maxTorque" + i);
		PlayerPrefs.DeleteKey("maxPowerRPM" + i);
		PlayerPrefs.DeleteKey("maxTorqueRPM" + i);
		PlayerPrefs.DeleteKey("FforwardGripFactor" + i);
		PlayerPrefs.DeleteKey("GforwardGripFactor" + i);
		PlayerPrefs.DeleteKey("CarMass" + i);
		PlayerPrefs.DeleteKey("EngineMass" + i);
		PlayerPrefs.DeleteKey("DW" + i);
		PlayerPrefs.DeleteKey("TDR" + i);
		PlayerPrefs.DeleteKey("IsManual" + i);
		PlayerPrefs.DeleteKey("MaxGear" + i);
		for(int g = 0; g < PlayerPrefs.GetInt("GearNumber", 9); g++)
			PlayerPrefs.DeleteKey(g + "GearRatio" + i);
		PlayerPrefs.DeleteKey("maxRPM" + i);
		PlayerPrefs.DeleteKey("ShiftTime" + i);
		PlayerPrefs.DeleteKey("ABS" + i);
		PlayerPrefs.DeleteKey("ESP" + i);
		PlayerPrefs.DeleteKey("TCS" + i);
		
		PlayerPrefs.DeleteKey("CarWheel" + i);
		
			
		// These two COG keys are formed from Values.CurrentCarIndex rather than i; the two match
		// when called from SellCar.
		PlayerPrefs.DeleteKey("COGx" + Values.CurrentCarIndex);
		PlayerPrefs.DeleteKey("COGy" + Values.CurrentCarIndex);
		
		ResetItemForCar(i);
	}
	/// <summary>
	/// Starts two chained 0.01 s Invoke delays, so toAfterStart runs some frames after every Start
	/// in the scene.
	/// </summary>
	void Start () 
	{		
		Invoke("afterStart", 0.01f);
	}
	public void afterStart()
	{
		Invoke("toAfterStart", 0.01f);
	}
	/// <summary>
	/// Restores the saved paint of every built car. The body color falls back to the material's
	/// current color, the reflect color to gray, and the wheel color to white, and the wheel
	/// reflect color is always set to gray. The keys match those written by SaveColors. A car with
	/// no wheel material first receives Values.CurrentWheelMat.
	/// </summary>
	public void toAfterStart()
	{
		for(int i = 0; i < Values.cars.Length; i++)
		{
			if(Values.cars[i] != null)
			{
				BrakeLights lights = Values.cars[i].GetComponent<BrakeLights>();
				lights.CarMaterial.color = GetColor("CarColor" + i, lights.CarMaterial.color);
				
					Color cr = GetColor("CarColorReflective" + i, Color.gray);
					Values.cars[i].GetComponent<BrakeLights>().CarMaterial.SetColor("_ReflectColor", cr);
				if(!lights.WheelMaterial)
				{
					lights.WheelMaterial = Values.CurrentWheelMat;
				}
				lights.WheelMaterial.color = GetColor("Car" + i + "W", Color.white);
				lights.WheelMaterial.SetColor("_ReflectColor", Color.gray);
			}
		}
	}
	/// <summary>
	/// Scales the four wheel models and then sets wheel radii through setWheelRadius. For any car
	/// other than Values.car2, the axle grip factors are first reloaded from the slot named by
	/// Values.CurrentCarIndex, which ChangeCar sets just before calling this. Each wheel's x scale
	/// is its axle's forwardGripFactor and y and z are sizeWheelScale. Example: grip 1.3 and scale
	/// 1.1 give a local scale of (1.3, 1.1, 1.1).
	/// </summary>
	public void SetWheelScale(GameObject carIntut)
	{
		axles = carIntut.GetComponent<Axles>();			   	
		float scaleWheel = carIntut.GetComponent<Drivetrain>().sizeWheelScale;
		if(Values.car2 != carIntut )
		{
			axles.frontAxle.forwardGripFactor = PlayerPrefs.GetFloat("FforwardGripFactor" + Values.CurrentCarIndex, axles.frontAxle.forwardGripFactor);
			axles.rearAxle.forwardGripFactor = PlayerPrefs.GetFloat("GforwardGripFactor" + Values.CurrentCarIndex, axles.rearAxle.forwardGripFactor);
		}	

		axles.rearAxle.leftWheel.transform.localScale = new Vector3(axles.rearAxle.forwardGripFactor, scaleWheel, scaleWheel);
		axles.rearAxle.rightWheel.transform.localScale = new Vector3(axles.rearAxle.forwardGripFactor, scaleWheel, scaleWheel);
	
		axles.frontAxle.leftWheel.transform.localScale = new Vector3(axles.frontAxle.forwardGripFactor, scaleWheel, scaleWheel);
		axles.frontAxle.rightWheel.transform.localScale = new Vector3(axles.frontAxle.forwardGripFactor, scaleWheel, scaleWheel);
		setWheelRadius(carIntut, scaleWheel);
	}
	/// <summary>
	/// Creates the single drift car at driftTargets[0] only when Values.DriftCar1 is not already
	/// set.
	/// </summary>
	public void CreateDrifterCars()
	{
		if(!Values.DriftCar1)
		{
			Values.DriftCar1 = CreateDrifterCar(0);
		}
		

	}
	/// <summary>
	/// Assigns engine clips by model number and picks a skid clip at random from the first two
	/// entries (Random.Range's integer maximum is exclusive). When the no-throttle clip is missing,
	/// the throttle clip is used for both. Throttle volumes are fixed at 0.9, and the shift and
	/// scrape clips are cleared.
	/// </summary>
	public void SetSounds(GameObject car, int index)
	{	
		car.GetComponent<SoundController>().skid = skids[UnityEngine.Random.Range(0, 2)];
		car.GetComponent<SoundController>().engineThrottle = engineThrottles[index];
		car.GetComponent<SoundController>().engineNoThrottle = engineNoThrottles[index];
		car.GetComponent<SoundController>().engineThrottleVolume = 0.9f;
		car.GetComponent<SoundController>().engineNoThrottleVolume = 0.9f;
		car.GetComponent<SoundController>().skidVolume = 1;
		car.GetComponent<SoundController>().skidPitchFactor = 1;
		if(engineNoThrottles[index] == null)
		{
			car.GetComponent<SoundController>().engineNoThrottle = engineThrottles[index];
		}
		car.GetComponent<SoundController>().shiftTrigger = null;
		car.GetComponent<SoundController>().scrapeNoise = null;
		
	}
	/// <summary>
	/// Rows 1 to 4 each pick one target set for mainController.CT.current_target; any other row
	/// leaves the current set unchanged.
	/// </summary>
	public void RowToDrive(int row)
	{
		if(row == 1)
			mainController.CT.current_target = mainController.CT.targetsLeft;
		else if(row == 2)
			mainController.CT.current_target = mainController.CT.targetsMiddle3;
		else if(row == 3)
			mainController.CT.current_target = mainController.CT.targetsMiddle2;
		else if(row == 4)
			mainController.CT.current_target = mainController.CT.targetsRight;
	}
	
	/// <summary>
	/// Builds an AI drift car from a random prefab, Random.Range(4, 17), so numbers 4 to 16. The
	/// prefab number goes straight into setCarValues and SetSounds, without the CarOrder lookup
	/// that player cars use. setCarValues must run before the drift overrides below, because it
	/// writes the stock rear grip that those lines replace. The car gets the "mouse" controller,
	/// its own skidmarks and most ambient sound clips removed.
	/// </summary>
	private GameObject CreateDrifterCar(int i)
	{
		int index = UnityEngine.Random.Range(4, 17);
		GameObject DriftCar = Instantiate(Resources.Load("car" + index, typeof(GameObject)), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
		DriftCar.transform.position = driftTargets[i].transform.position;

		DriftCar.GetComponent<CarDynamics>().SetController("mouse");
		MouseCarController MM = DriftCar.GetComponent<MouseCarController>();
		Axles Axlestemp =  DriftCar.GetComponent<Axles>();
		Drivetrain DrivetrainTemp = DriftCar.GetComponent<Drivetrain>();
		
		CreateSkid(DriftCar);
		
		setCarValues(index, DriftCar);
		
		
		SetSounds(DriftCar, index);
		
		DriftCar.GetComponent<SoundController>().rollingNoiseGrass = null;
		DriftCar.GetComponent<SoundController>().rollingNoiseOffroad = null;
		DriftCar.GetComponent<SoundController>().rollingNoiseSand = null;
		DriftCar.GetComponent<SoundController>().shiftTrigger = null;
		DriftCar.GetComponent<SoundController>().scrapeNoise = null;
		DriftCar.GetComponent<SoundController>().ABSTrigger = null;
		DriftCar.GetComponent<SoundController>().wind = null;
		DriftCar.GetComponent<SoundController>().brakeNoise = null;
	

			// Drift tuning applied after the stock specs, so these values win: rear forward and
			// sideways grip 0.4, a strong handbrake, third gear and automatic shifting.
			MM.isDrifterCar = true;
			MM.ESP = false;
			MM.TCS = true;
			MM.TCSMinVelocity = 9;
			MM.smoothInput = true;
			Axlestemp.rearAxle.forwardGripFactor =  0.4f;
			Axlestemp.rearAxle.sidewaysGripFactor =  0.4f;
			Axlestemp.rearAxle.handbrakeFrictionTorque =  2000;
			DrivetrainTemp.gear = 3;
			DrivetrainTemp.automatic = true;
			
		
		// Every drift target position is copied, in array order, into the controller's waypoint
		// list.
		Vector3 [] s = new Vector3[driftTargets.Length];
		int l = 0;
		foreach(GameObject target in driftTargets)	
		{
			s[l]= target.transform.position;
			l++;
		}
		MM.targets = s;
		
		// Picks wheel model 1 to 20 at random. This overwrites the shared Values.wheelToSet, which
		// SetWheel reads.
		Values.wheelToSet = UnityEngine.Random.Range(1, 21);
		SetWheel(DriftCar);
		return DriftCar;
	}

	/// <summary>
	/// Reapplies the stock specs of the current slot's model (CarOrder[OIndex]) and saves them over
	/// the tuned values. setCarValues also points the axles field at Values.car, which
	/// SaveCarValues needs. Only the fields setCarValues writes go back to stock; SaveCarValues
	/// stores them together with the car's current gear ratios, suspension and camber. newEngine
	/// clears the engine item flags, then exactly one of items 16, 17 and 28 is marked from
	/// Values.hasTurbo: 0 marks none, 1 marks 16, 2 marks 17 and 3 marks 28.
	/// </summary>
	public void ResetToStock()
	{
		int index = PlayerPrefs.GetInt("OIndex" + Values.CurrentCarIndex);
		setCarValues(CarOrder[index], Values.car);	
		SaveCarValues();
		saveTransmission(Values.car);
		newEngine();
		if(Values.hasTurbo == 0)
		{
			PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
			PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
			PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
		}
		else if(Values.hasTurbo == 1)
		{
			PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 1);
			PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
			PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
		}
		else if(Values.hasTurbo == 2)
		{
			PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
			PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 1);
			PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
		}
		else if(Values.hasTurbo == 3)
		{
			PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
			PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
			PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 1);
		}
		
		mainController.UpdateReference();
	}
	/// <summary>
	/// Gives the car its own instance of the CreatTraffic skidmarks so its marks are drawn
	/// separately from other cars'.
	/// </summary>
	public void CreateSkid(GameObject car)	
	{
		ParticleEmitter E = GetComponent<CreatTraffic>().sandSmoke;
		Skidmarks P = GetComponent<CreatTraffic>().skidmarks;
		Skidmarks Q = (Skidmarks) Instantiate(P, Vector3.zero, Quaternion.identity);
		car.transform.GetComponent<CarDynamics>().skidmarks = Q;		
	}	
	
	public void UnloadThisCarInterier(GameObject c)
	{
	}
	/// <summary>
	/// Opens the yes/no dialog (menu 14) with an interior download prompt; yes_noIndex 3 identifies
	/// which question was asked.
	/// </summary>
	public void LoadOrNotInterior()
	{
		Values.yes_noText = "The interior of the car may affect game performance.\n Car interior will automatically appear when downloading is finished.\n Download the car interior?";
		Values.yes_noIndex = 3;
		mainController.showMenu2(14);
	}
	/// <summary>
	/// Starts the interior download for the current car, using its prefab number CarOrder[OIndex]
	/// as the asset id and its carID as AssetBundleManager.ver. It then shows a message and hides
	/// the download button.
	/// </summary>
	public void LoadInterier()
	{
		MobileCarController MCC = Values.car.GetComponent<MobileCarController>();
		AssetBundleManager.ver = MCC.carID;
		int index = PlayerPrefs.GetInt("OIndex" + Values.CurrentCarIndex, 0);
		GetComponent<AssetLoader>().DownloadAsset(CarOrder[index],Values.car);
		Values.StringMessage = "Downloading has started. Once it is finished, the interior will appear automatically.";
        mainController.SetMessage(10,Color.white,35,true,30);
		DownloadInterier.SetActive(false);
	}
	/// <summary>
	/// Same download started from a car object: carID holds the prefab number, because initilize
	/// sets it to carIndex. The target passed is Values.car; when initilize calls this, Values.car
	/// is already the new car.
	/// </summary>
	public void LoadInterier2(GameObject car)
	{
		MobileCarController MCC = car.GetComponent<MobileCarController>();
		AssetBundleManager.ver = MCC.carID;
		GetComponent<AssetLoader>().DownloadAsset(MCC.carID,Values.car);
		DownloadInterier.SetActive(false);
	}
	
	/// <summary>
	/// Builds a car and layers saved tuning over the stock specs. Single-player instantiates prefab
	/// "car"+carIndex at the initial pose, while multiplayer adopts the existing Values.car. Every
	/// saved key is read with Values.CurrentCarIndex, so the caller sets that slot first. The order
	/// matters: setCogs captures the prefab center of mass, setCarValues writes stock specs,
	/// PlayerPrefs overrides follow, and the engine recalculations run last so they see the final
	/// power and gearing.
	/// </summary>
	public GameObject initilize(int carIndex, bool isMultiPlayer) 	  
	{
		if(!isMultiPlayer)
		{
			this.car  = Instantiate(Resources.Load("car" + carIndex, typeof(GameObject)), InititialCarPos, Quaternion.Euler(InititialCarRot)) as GameObject;
		}	   	
		else
		{
			this.car = Values.car;
		}
		
		MB = this.car.GetComponent<MobileCarController>();
		this.car.name = "car" + carIndex;
		Values.car = this.car;
		
		MB.carID = carIndex;
		// A car whose interior was chosen earlier starts its download now; otherwise HSController
		// checks for one, with model 0 passed as 1000.
		if(PlayerPrefs.GetInt("CarInterierShow" + carIndex, 0) == 1)
		{
			
			LoadInterier2(this.car);
		}
		else
		{
			int index = carIndex;
			if(index == 0)
			{
				index = 1000;
			}
			GetComponent<HSController>().CheckInterier2(index, Values.car);
		}
		
		CreateSkid(this.car);
	
		
		setCogs(Values.CurrentCarIndex, this.car);
		
		setCarValues(carIndex , this.car);
		
		Drivetrain Dtrain = this.car.GetComponent<Drivetrain>();
		axles = this.car.GetComponent<Axles>();
		carDynamics = this.car.GetComponent<CarDynamics>();
		
		// The prefab's gear ratios are copied into a nine-slot buffer, so a prefab must not have
		// more than nine. A ninth ratio of 0 becomes 0.45. Example: a prefab with 7 ratios leaves
		// entries 7 and 8 at 0, and entry 8 is then set to 0.45.
		int length = Dtrain.gearRatios.Length; 
		float finalRatio = Dtrain.finalDriveRatio;
		float[] gears = new float[9];
		
		for(int i = 0; i < length; i++)
		{
			gears[i] = Dtrain.gearRatios[i]; 
		}
		if(gears[8] == 0)
		{
			gears[8] = 0.45f;
		}
		SetSounds(this.car, carIndex);
		
		
		// "GearNumber" is forced to 9, so the ratio array is always nine long. Each entry takes
		// the saved "iGearRatio"+slot value when present, and the buffer value otherwise.
		PlayerPrefs.SetInt("GearNumber",9);
		Dtrain.gearRatios = new float[PlayerPrefs.GetInt("GearNumber", length)];

		
		for(int i = 0; i < Dtrain.gearRatios.Length; i++)
		{
			float set =  gears[i];
			Dtrain.gearRatios[i] = PlayerPrefs.GetFloat(i + "GearRatio" + Values.CurrentCarIndex, set);
		}
		
		
		Dtrain.finalDriveRatio = PlayerPrefs.GetFloat("finalRatio" + Values.CurrentCarIndex, finalRatio);
		MB.maxGear = PlayerPrefs.GetInt("MaxGear" + Values.CurrentCarIndex, MB.maxGear);
		
		SetTextures(this.car);
	
		// The prefab's own ABS, ESP and TCS flags become 0/1 defaults for the saved values. Any
		// saved value other than 1 turns the feature off.
		int ABSnum = 0;
		int TCSnum = 0;
		int ESPnum = 0;
		if(MB.ABS)
			ABSnum = 1;
		if(MB.ESP)
			ESPnum = 1;
		if(MB.TCS)
			TCSnum = 1;
		
		ABSnum = PlayerPrefs.GetInt("ABS" + Values.CurrentCarIndex, ABSnum);
		ESPnum = PlayerPrefs.GetInt("ESP" + Values.CurrentCarIndex, ESPnum);
		TCSnum = PlayerPrefs.GetInt("TCS" + Values.CurrentCarIndex, TCSnum);
		
		if(ABSnum == 1)
			MB.ABS = true;
		else
			MB.ABS = false;
		if(ESPnum == 1)
			MB.ESP = true;
		else
			MB.ESP = false;
		if(TCSnum == 1)
			MB.TCS = true;
		else
			MB.TCS = false;
		// "TDR" holds "T" plus the layout name, as written by saveTransmission; without a saved
		// value it defaults to the current layout, which leaves it unchanged. Only "TAWD" consults
		// the finer "DW" key. Example: TDR "TAWD" with DW "RWD" gives rear-wheel drive.
		string DW = string.Empty;
		DW = Dtrain.transmission.ToString();
		string TDR = PlayerPrefs.GetString("TDR" + Values.CurrentCarIndex, "T"+ Dtrain.transmission.ToString()); 
		if(TDR == "TAWD")
		{
			DW = PlayerPrefs.GetString("DW" + Values.CurrentCarIndex,DW);			
			if(DW == "RWD")
			{
				Dtrain.transmission = Drivetrain.Transmissions.RWD;
			}
			else if(DW == "AWD")
			{
				Dtrain.transmission = Drivetrain.Transmissions.AWD;
			}
			else if(DW == "FWD")
			{
				Dtrain.transmission = Drivetrain.Transmissions.FWD;
			}
		}
		else if(TDR == "TRWD")
		{
			Dtrain.transmission = Drivetrain.Transmissions.RWD;
		}
		else if(TDR == "TFWD")
		{
			Dtrain.transmission = Drivetrain.Transmissions.FWD;
		}	
		Dtrain.SetTransmission(Dtrain.transmission);
		
		Dtrain.maxPower = PlayerPrefs.GetFloat("maxPower" + Values.CurrentCarIndex, Dtrain.maxPower);
		Dtrain.maxPowerRPM = PlayerPrefs.GetFloat("maxPowerRPM" + Values.CurrentCarIndex, Dtrain.maxPowerRPM);
		Dtrain.maxTorque = PlayerPrefs.GetFloat("maxTorque" + Values.CurrentCarIndex, Dtrain.maxTorque);
		Dtrain.maxTorqueRPM = PlayerPrefs.GetFloat("maxTorqueRPM" + Values.CurrentCarIndex, Dtrain.maxTorqueRPM);
		Dtrain.maxRPM = PlayerPrefs.GetFloat("maxRPM" + Values.CurrentCarIndex, Dtrain.maxRPM);
		Dtrain.EngineMass = PlayerPrefs.GetFloat("EngineMass" + Values.CurrentCarIndex, Dtrain.EngineMass);
		// The loaded values are capped at 1600 power and 2400 torque.
		if(Dtrain.maxPower > 1600)
			Dtrain.maxPower = 1600;
		if(Dtrain.maxTorque > 2400)
			Dtrain.maxTorque = 2400;
		
		axles.frontAxle.forwardGripFactor = PlayerPrefs.GetFloat("FforwardGripFactor" + Values.CurrentCarIndex, axles.frontAxle.forwardGripFactor);
		axles.rearAxle.forwardGripFactor = PlayerPrefs.GetFloat("GforwardGripFactor" + Values.CurrentCarIndex, axles.rearAxle.forwardGripFactor);
		
		// A saved grip of 0 is replaced with 1, because grip also sets the wheels' x scale in
		// SetWheelScale, and 0 would flatten them.
		if(axles.frontAxle.forwardGripFactor == 0)
			axles.frontAxle.forwardGripFactor = 1;
		if(axles.rearAxle.forwardGripFactor == 0)
			axles.rearAxle.forwardGripFactor = 1;
		
		axles.frontAxle.suspensionTravel = PlayerPrefs.GetFloat("FsuspensionTravel" + Values.CurrentCarIndex, axles.frontAxle.suspensionTravel);
		axles.rearAxle.suspensionTravel = PlayerPrefs.GetFloat("RsuspensionTravel" + Values.CurrentCarIndex, axles.rearAxle.suspensionTravel);
		
		axles.frontAxle.suspensionRate = PlayerPrefs.GetFloat("FsuspensionRate" + Values.CurrentCarIndex, axles.frontAxle.suspensionRate);   
		axles.rearAxle.suspensionRate = PlayerPrefs.GetFloat("RsuspensionRate" + Values.CurrentCarIndex, axles.rearAxle.suspensionRate); 
		
		axles.frontAxle.camber = PlayerPrefs.GetFloat("Fcamber" + Values.CurrentCarIndex, axles.frontAxle.camber);
		axles.rearAxle.camber = PlayerPrefs.GetFloat("Rcamber" + Values.CurrentCarIndex, axles.rearAxle.camber);
		
		// One "brake" key serves both axles; SaveCarValues writes it from the rear axle.
		axles.frontAxle.brakeFrictionTorque = PlayerPrefs.GetFloat("brake" + Values.CurrentCarIndex, axles.frontAxle.brakeFrictionTorque);
		axles.rearAxle.brakeFrictionTorque = PlayerPrefs.GetFloat("brake" + Values.CurrentCarIndex, axles.rearAxle.brakeFrictionTorque);
		
		Values.car.GetComponent<Rigidbody>().mass = PlayerPrefs.GetFloat("CarMass" + Values.CurrentCarIndex, Values.car.GetComponent<Rigidbody>().mass);
		Dtrain.EngineMass = PlayerPrefs.GetFloat("EngineMass" + Values.CurrentCarIndex, Dtrain.EngineMass);
		Dtrain.shiftTime = PlayerPrefs.GetFloat("ShiftTime" + Values.CurrentCarIndex, Dtrain.shiftTime);
		// The upshift point follows the possibly upgraded rev limit.
		Dtrain.shiftUpRPM = Dtrain.maxRPM;
		CarDynamics CD = Values.car.GetComponent<CarDynamics>();
		
		// "COGx" stores the z coordinate, so the values are swapped back into place and x is
		// forced to 0. Example: saved COGx 0.2 and COGy -0.1 give a center of mass of (0, -0.1,
		// 0.2).
		Vector3 cog = Values.car.transform.FindChild("COG").transform.localPosition;
		float CogValuesx = PlayerPrefs.GetFloat("COGx" + Values.CurrentCarIndex, cog.z);
		float CogValuesy = PlayerPrefs.GetFloat("COGy" + Values.CurrentCarIndex, cog.y);
		cog.x = 0;
		cog.y = CogValuesy;
		cog.z = CogValuesx;
		CD.SetCenterOfMass(cog);		
		
		
		// The manual flag uses the same 0/1 round trip, with the prefab's setting (after
		// setCarValues) as the default.
		bool IsManual = false;
		int IsManualint =0;
		if(MB.isManual)
		{
			IsManualint = 1;
		}
		if(PlayerPrefs.GetInt("IsManual" + Values.CurrentCarIndex, IsManualint) == 1)
		{
			IsManual = true;
		}
		MB.isManual = IsManual;
		
		// A saved wheel model is kept. Without one, the car gets model carIndex+1, saved at once,
		// and its wheel material is cleared. Example: prefab 5 gets wheel prefab "w6".
		Values.wheelToSet = PlayerPrefs.GetInt("CarWheel" + Values.CurrentCarIndex, -1);
		if(Values.wheelToSet != -1)
		{
			Values.CurrentWheelMat = null;
			Values.wheelToSet = PlayerPrefs.GetInt("CarWheel" + Values.CurrentCarIndex, Values.wheelToSet);
		}
		else
		{
			Values.CurrentWheelMat = null;
			this.car.GetComponent<BrakeLights>().WheelMaterial = Values.CurrentWheelMat;
			Values.wheelToSet = carIndex + 1;
			PlayerPrefs.SetInt("CarWheel" + Values.CurrentCarIndex,Values.wheelToSet);
		}
				
		SetWheel(Values.car);
		
		// Fixed engine constants are applied, and the multiplier scales output to the upgraded
		// power. Example: maxPower 480 over originalMaxPower 400 gives 1.2. The Calc calls come
		// last so they use the final values.
		Dtrain.engineInertia = 0.25f;
		Dtrain.revLimiterTime = 0.15f;
		MB.smoothInput = false;
		Dtrain.externalMultiplier = Dtrain.maxPower / Dtrain.originalMaxPower;
		Dtrain.CalcIdleThrottle();
		Dtrain.CalcClutchTorque();
		carDynamics.SetWheelsParams();
		MB.steerAssistance = true;
		
		return Values.car;		
	}
	/// <summary>
	/// Reuses the car's wheel material only when its name equals the car's name, which is true once
	/// this method has prepared it before (see the rename below); otherwise it builds a new
	/// material from WMat's shader. In both cases the color and reflect color are reset to gray and
	/// the cube map is copied from WMat. The result is also published as Values.WSet.
	/// </summary>
	public void CreateMatWheel(GameObject car)
	{
		if(car.GetComponent<BrakeLights>().WheelMaterial)
		{
			if(car.name == car.GetComponent<BrakeLights>().WheelMaterial.name)
				MatToSet = car.GetComponent<BrakeLights>().WheelMaterial;
			else
				MatToSet = new Material(WMat.shader);
		}
		else
		{
			MatToSet = new Material(WMat.shader);
		}
		
		MatToSet.SetColor( "_ReflectColor", Color.gray);
		MatToSet.color = Color.gray;
		MatToSet.SetTexture("_Cube", WMat.GetTexture("_Cube"));
		MatToSet.name = car.name;
		Values.WSet = MatToSet;
		car.GetComponent<BrakeLights>().WheelMaterial = MatToSet;
	}
	/// <summary>
	/// Radius and rim radius grow with the wheel scale: scale 1.1 gives 0.374 and 0.275. Width on
	/// each axle is 0.305 times that axle's left wheel forwardGripFactor; with 1.3 the width is
	/// 0.3965.
	/// </summary>
	public void setWheelRadius(GameObject car, float scale)
	{
		float wheelRadius = scale * 0.34f;
		float rimRadius = scale * 0.25f;
		Axles axles = car.GetComponent<Axles>();
		
		axles.frontAxle.leftWheel.radius = wheelRadius;
		axles.frontAxle.rightWheel.radius = wheelRadius;
		axles.rearAxle.leftWheel.radius = wheelRadius;
		axles.rearAxle.rightWheel.radius = wheelRadius;
		
		axles.frontAxle.leftWheel.rimRadius = rimRadius;
		axles.frontAxle.rightWheel.rimRadius = rimRadius;
		axles.rearAxle.leftWheel.rimRadius = rimRadius;
		axles.rearAxle.rightWheel.rimRadius = rimRadius;
		float  forwardGripF = axles.frontAxle.leftWheel.forwardGripFactor;
		axles.frontAxle.leftWheel.width = 0.305f * forwardGripF;
		axles.frontAxle.rightWheel.width = 0.305f * forwardGripF;
		forwardGripF = axles.rearAxle.leftWheel.forwardGripFactor;
		axles.rearAxle.leftWheel.width = 0.305f * forwardGripF;
		axles.rearAxle.rightWheel.width = 0.305f * forwardGripF;
	}
	/// <summary>
	/// Gives the car's controller this component's control textures, so every car shares the same
	/// on-screen buttons.
	/// </summary>
	private void SetTextures(GameObject c)
	{	
		MobileCarController mcc = c.GetComponent<MobileCarController>();
		mcc.brakeButton.texture = this.brake;
		mcc.handbrakeButton.texture = this.handbrake;
		mcc.clutchButton.texture = this.clutch;
		mcc.throttleButton.texture = this.gas;
		mcc.starter_texture = this.starter;
		mcc.pauseButton.texture = this.pause;
		mcc.shifter = this.shifter;
		mcc.camera.texture = this.camera;
		mcc.trace = this.trace;
		mcc.GearUp.texture = this.up;
		mcc.GearDown.texture = this.down;
		mcc.analog = this.analog;
		mcc.horn.texture = this.horn;
		mcc.headLight.texture = this.headLights;
		mcc.AutoManualShifting.texture = this.AutoManualShifting;
		mcc.Left.texture = this.left;
		mcc.Right.texture = this.right;
		mcc.steeringWheelTexture = this.steeringWheelTexture;
	}
	/// <summary>
	/// Stock spec table keyed by prefab number. Values.hasTurbo, ScaleWheelSize, isManual, Cd and
	/// shiftTime are reset first, so a model that does not set them gets those defaults. Index -1
	/// derives the specs from Values.car's current drivetrain, and 0 to 49 use literal values. Any
	/// other index changes only those five defaults, while hp, torque and the rest keep earlier
	/// values. When car is not null, the block at the end copies the specs onto its components.
	/// </summary>
	public void setCarValues(int index, GameObject car)
	{
		Drivetrain d = null;
		AerodynamicResistance ar = null;
		// A null car only fills Values; the -1 branch always reads Values.car, whatever car is
		// passed.
		if(car != null)
		{
			d = car.GetComponent<Drivetrain>();
			axles = car.GetComponent<Axles>();
			MB = car.GetComponent<MobileCarController>();
			rigidbody = car.GetComponent<Rigidbody>();
			ar =  car.GetComponent<AerodynamicResistance>();
		}
	
		Values.hasTurbo = 0;
		Values.ScaleWheelSize = 1;
		Values.isManual = false;
		Values.Cd = 0.3f;
		Values.shiftTime = 0.2f;
		if(index == -1)
		{
			Drivetrain DrivetrainTemp = Values.car.GetComponent<Drivetrain>();
			Axles AxlesTemp = Values.car.GetComponent<Axles>();
			// This local MB hides the field of the same name within the branch.
			MobileCarController MB = Values.car.GetComponent<MobileCarController>();
			Values.maxGear = 6;
			// Example: a drivetrain with maxPower 400 and maxTorque 500 gives hp 390 and torque
			// 480.
			Values.hp = DrivetrainTemp.maxPower - 10;
			Values.maxTorqueRPM = DrivetrainTemp.maxNetPowerRPM;
			Values.torque = DrivetrainTemp.maxTorque - 20;
			Values.maxPowerRpm = DrivetrainTemp.maxPowerRPM;
			Values.maxRpm = DrivetrainTemp.maxRPM;
			Values.price = 15000;
			Values.mass = Values.car.GetComponent<Rigidbody>().mass;
			Values.FG = AxlesTemp.frontAxle.forwardGripFactor;
			Values.RG = AxlesTemp.rearAxle.forwardGripFactor;

			Values.engineMass = 90;
			Values.drivingWheel = DrivetrainTemp.transmission;
		}	
		if(index == 0)
		{ 
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 320;
			Values.maxTorqueRPM = 3000;
			Values.torque = 350;
			Values.maxPowerRpm = 6000;
			Values.maxRpm = 8000;
			Values.price = 15000;
			Values.mass = 1650;
			Values.FG = 1;
			Values.RG = 1;

			Values.price = 7000;
			Values.engineMass = 210;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.Cd = 0.37f;
		}
		else if(index == 1)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 326;
			Values.maxTorqueRPM = 3000;
			Values.torque = 500;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 15000;
			Values.mass = 1500;
			Values.FG = 1;
			Values.RG = 1.3f;

			Values.price = 12000;
			Values.engineMass = 140;
			Values.hasTurbo = 2;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.Cd = 0.32f;
		}
		else if(index == 2)
		{
			Values.isManual = false;
			Values.mass = 1300;
			Values.maxGear = 6;
			Values.hp = 250;
			Values.maxTorqueRPM = 3100;
			Values.torque = 310;
			Values.maxPowerRpm = 6200;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1;

			Values.price = 15000;
			Values.engineMass = 280;
			Values.drivingWheel = Drivetrain.Transmissions.FWD;
			Values.Cd = 0.34f;
		}
		else if(index == 3)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 560;
			Values.maxTorqueRPM = 2000;
			Values.torque = 850;
			Values.maxPowerRpm = 6000;
			Values.maxRpm = 8000;
			Values.price = 70000;
			Values.FG = 1;
			Values.RG = 1.3f;
			
			Values.mass = 1800;
			Values.engineMass = 280;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.hasTurbo = 2;
			Values.Cd = 0.27f;
		}
		else if(index == 4)
		{
			Values.isManual = false;
			Values.mass = 2400;
			Values.maxGear = 7;
			Values.hp = 575;
			Values.maxTorqueRPM = 3500;
			Values.torque = 750;
			Values.maxPowerRpm = 6000;
			Values.maxRpm = 8000;
			Values.price = 90000;
			Values.FG = 1;
			Values.RG = 1;

			Values.price = 15000;
			Values.engineMass = 280;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			// ScaleWheelSize ends up in Drivetrain.sizeWheelScale, which SetWheelScale uses for
			// both wheel scale and radius.
			Values.ScaleWheelSize = 1.1f;
			Values.hasTurbo = 2;
			Values.Cd = 0.54f;
		}
		else if(index == 5)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 490;
			Values.maxTorqueRPM = 3000;
			Values.torque = 760;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 50000;
			Values.FG = 1;
			Values.RG = 1.3f;
			
			Values.Cd = 0.33f;
			Values.engineMass = 280;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.mass = 1800;
		}
		else if(index == 6)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 300;
			Values.maxTorqueRPM = 3000;
			Values.torque = 450;
			Values.maxPowerRpm = 6200;
			Values.maxRpm = 8000;
			Values.price = 25000;
			Values.FG = 1;
			Values.RG = 1;
			Values.Cd = 0.31f;
			Values.engineMass = 200;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.mass = 1600;
		}
		else if(index == 7)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 420;
			Values.maxTorqueRPM = 3000;
			Values.torque = 550;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 20000;
			Values.FG = 1;
			Values.RG = 1.3f;
			Values.mass = 1600;
			
			Values.engineMass = 240;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 1;
			Values.Cd = 0.29f;
		}
		else if(index == 8)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 450;
			Values.maxTorqueRPM = 3000;
			Values.torque = 750;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 20000;
			Values.FG = 1;
			Values.RG = 1.3f;
			Values.hasTurbo = 1;

			Values.engineMass = 240;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.Cd = 0.31f;
			Values.mass = 1800;
		}
		else if(index == 9)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 270;
			Values.maxTorqueRPM = 3000;
			Values.torque = 450;
			Values.maxPowerRpm = 6200;
			Values.maxRpm = 8000;
			Values.price = 20000;
			Values.FG = 1;
			Values.RG = 1;
			Values.hasTurbo = 1;
			Values.engineMass = 340;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.mass = 1300;
		}
		else if(index == 10)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 760;
			Values.maxTorqueRPM = 3000;
			Values.torque = 900;
			Values.maxPowerRpm = 7500;
			Values.maxRpm = 8000;
			Values.price = 20000;
			Values.FG = 1;
			Values.RG = 1.5f;
			Values.mass = 1600;

			Values.engineMass = 340;
			Values.hasTurbo = 2;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1.1f;
			Values.Cd = 0.32f;
		}
		else if(index == 11)
		{
			// A stock manual car: MB.isManual makes setSteerings hide the auto/manual toggle.
			Values.isManual = true;
			Values.maxGear = 6;
			Values.hp = 270;
			Values.maxTorqueRPM = 3000;
			Values.torque = 350;
			Values.maxPowerRpm = 6200;
			Values.maxRpm = 8000;
			Values.price = 20000;
			Values.FG = 1;
			Values.RG = 1.1f;
			Values.mass = 1200;
			
			Values.engineMass = 340;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 1;
			Values.Cd = 0.34f;
		}
		
		else if(index == 12)
		{
			Values.isManual = true;
			Values.maxGear = 6;
			Values.hp = 320;
			Values.maxTorqueRPM = 3000;
			Values.torque = 440;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 20000;
			Values.FG = 1;
			Values.RG = 1;
			Values.mass = 1560;

			Values.engineMass = 300;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 1;
			Values.Cd = 0.30f;
		}

		else if(index == 13)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 620;
			Values.maxTorqueRPM = 3000;
			Values.torque = 800;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 100000;
			Values.FG = 1.1f;
			Values.RG = 1.1f;
			
			Values.mass = 2500;
			Values.engineMass = 450;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.Cd = 0.33f;
		}
		else if(index == 14)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 580;
			Values.maxTorqueRPM = 3000;
			Values.torque = 750;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 100000;
			Values.FG = 1.2f;
			Values.RG = 1.2f;
			Values.mass = 1750;
			
			Values.engineMass = 450;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.05f;
			Values.Cd = 0.27f;
		}
		else if(index == 15)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 450;
			Values.maxTorqueRPM = 3000;
			Values.torque = 550;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 100000;
			Values.FG = 1.1f;
			Values.RG = 1.1f;
			Values.mass = 1750;
			
			Values.engineMass = 450;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.Cd = 0.31f;
			Values.shiftTime = 0.1f;
		}
		else if(index == 16)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 660;
			Values.maxTorqueRPM = 3000;
			Values.torque = 820;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 100000;
			Values.FG = 1.3f;
			Values.RG = 1.3f;
			Values.mass = 1650;
			
			Values.engineMass = 450;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.Cd = 0.28f;
			Values.shiftTime = 0.05f;
		}
		else if(index == 17)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 487;
			Values.maxTorqueRPM = 3000;
			Values.torque = 600;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 100000;
			Values.FG = 1;
			Values.RG = 1.3f;
			Values.mass = 1650;
			
			Values.engineMass = 450;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.Cd = 0.27f;
		}
		else if(index == 18)
		{
			Values.shiftTime = 0.15f;
			Values.isManual = false ;
			Values.maxGear = 7;
			Values.hp = 680;
			Values.maxTorqueRPM = 3000;
			Values.torque = 790;
			Values.maxPowerRpm = 7500;
			Values.maxRpm = 8000;
			Values.price = 100000;
			Values.FG = 1;
			Values.RG = 1.3f;
			Values.mass = 1650;
			
			Values.engineMass = 450;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.Cd = 0.29f;
		}
		else if(index == 19)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 600;
			Values.maxTorqueRPM = 3000;
			Values.torque = 740;
			Values.maxPowerRpm = 6800;
			Values.maxRpm = 8000;
			Values.price = 100000;
			Values.FG = 1;
			Values.RG = 1.4f;
			Values.mass = 1700;
			
			Values.engineMass = 450;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1.1f;
			Values.hasTurbo = 2;
			Values.Cd = 0.36f;
		}
		else if(index == 20)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 230;
			Values.maxTorqueRPM = 3000;
			Values.torque = 270;
			Values.maxPowerRpm = 5900;
			Values.maxRpm = 7000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1;
			Values.mass = 1200;
			
			Values.engineMass = 250;
			Values.drivingWheel = Drivetrain.Transmissions.FWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.Cd = 0.31f;
		}
		else if(index == 21)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 470;
			Values.maxTorqueRPM = 3000;
			Values.torque = 700;
			Values.maxPowerRpm = 5800;
			Values.maxRpm = 7000;
			Values.price = 8000;
			Values.FG = 1.2f;
			Values.RG = 1.2f;
			Values.mass = 2400;

			Values.engineMass = 250;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1.1f;
			Values.hasTurbo = 2;
			Values.Cd = 0.39f;
		}
		else if(index == 22)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 560;
			Values.maxTorqueRPM = 3000;
			Values.torque = 700;
			Values.maxPowerRpm = 5800;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.4f;
			Values.mass = 1800;

			Values.engineMass = 250;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.1f;
			Values.Cd = 0.28f;
		}
		else if(index == 23)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 230;
			Values.maxTorqueRPM = 3000;
			Values.torque = 320;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1;
			Values.mass = 1370;

			Values.engineMass = 120;
			Values.drivingWheel = Drivetrain.Transmissions.FWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 1;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.32f;
		}
		else if(index == 24)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 550;
			Values.maxTorqueRPM = 3000;
			Values.torque = 770;
			Values.maxPowerRpm = 6000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.3f;
			Values.RG = 1.3f;
			Values.mass = 2100;

			Values.engineMass = 150;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1.1f;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.15f;
			Values.Cd = 0.30f;
		}
		else if(index == 25)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 580;
			Values.maxTorqueRPM = 3000;
			Values.torque = 750;
			Values.maxPowerRpm = 5500;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.3f;
			Values.RG = 1.3f;
			Values.mass = 1600;

			Values.engineMass = 150;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.12f;
			Values.Cd = 0.26f;
		}
		else if(index == 26)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 500;
			Values.maxTorqueRPM = 3000;
			Values.torque = 600;
			Values.maxPowerRpm = 6100;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.3f;
			Values.RG = 1.3f;
			Values.mass = 2000;

			Values.engineMass = 150;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.22f;
			Values.Cd = 0.30f;
		}
		else if(index == 27)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 1001;
			Values.maxTorqueRPM = 2500;
			Values.torque = 1400;
			Values.maxPowerRpm = 6000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.3f;
			Values.RG = 1.3f;
			Values.mass = 1888;

			Values.engineMass = 200;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1.1f;
			// hasTurbo 3 is the value for which ResetToStock marks item 28.
			Values.hasTurbo = 3;
			Values.shiftTime = 0.22f;
			Values.Cd = 0.34f;
		}
		else if(index == 28)
		{
			Values.isManual = false;
			Values.maxGear = 8;
			Values.hp = 570;
			Values.maxTorqueRPM = 3000;
			Values.torque = 800;
			Values.maxPowerRpm = 6000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.3f;
			Values.RG = 1.3f;
			Values.mass = 2300;

			Values.engineMass = 200;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1.1f;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.22f;
			Values.Cd = 0.36f;
		}
		else if(index == 29)
		{
			Values.isManual = true;
			Values.maxGear = 8;
			Values.hp = 310;
			Values.maxTorqueRPM = 3000;
			Values.torque = 420;
			Values.maxPowerRpm = 6000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.1f;
			Values.RG = 1.1f;
			Values.mass = 1350;

			Values.engineMass = 140;
			Values.drivingWheel = Drivetrain.Transmissions.FWD;
			Values.ScaleWheelSize = 1.05f;
			Values.hasTurbo = 1;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.30f;
		}
		else if(index == 30)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 400;
			Values.maxTorqueRPM = 3000;
			Values.torque = 550;
			Values.maxPowerRpm = 6500;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.1f;
			Values.RG = 1.1f;
			Values.mass = 1800;

			Values.engineMass = 140;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.25f;
			Values.Cd = 0.31f;
		}
		else if(index == 31)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 507;
			Values.maxTorqueRPM = 3000;
			Values.torque = 560;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.1f;
			Values.RG = 1.2f;
			Values.mass = 1850;

			Values.engineMass = 140;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.31f;
		}
		else if(index == 32)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 1115;
			Values.maxTorqueRPM = 3000;
			Values.torque = 1300;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.2f;
			Values.RG = 1.5f;
			Values.mass = 1350;

			Values.engineMass = 140;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.33f;
		}
		else if(index == 33)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 230;
			Values.maxTorqueRPM = 3000;
			Values.torque = 300;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG =1;
			Values.mass =1350;

			Values.engineMass = 120;
			Values.drivingWheel = Drivetrain.Transmissions.FWD;
			Values.ScaleWheelSize = 0.9f;
			Values.hasTurbo = 1;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.33f;
		}
		else if(index == 34)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 625;
			Values.maxTorqueRPM = 3000;
			Values.torque = 700;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.3f;
			Values.mass = 1350;

			Values.engineMass = 130;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.36f;
		}
		else if(index == 35)
		{
			Values.isManual = true;
			Values.maxGear = 7;
			Values.hp = 550;
			Values.maxTorqueRPM = 3000;
			Values.torque = 600;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.2f;
			Values.mass = 1700;

			Values.engineMass = 130;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1.1f;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.33f;
		}
		
		else if(index == 36)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 550;
			Values.maxTorqueRPM = 3000;
			Values.torque = 680;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.2f;
			Values.RG = 1.2f;
			Values.mass = 2600;

			Values.engineMass = 150;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1.2f;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.37f;
		}
		
		else if(index == 37)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 220;
			Values.maxTorqueRPM = 3000;
			Values.torque = 310;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.2f;
			Values.mass = 1700;

			Values.engineMass = 130;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 1;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.39f;
		}
		
		else if(index == 38)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 300;
			Values.maxTorqueRPM = 3000;
			Values.torque = 380;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.2f;
			Values.RG = 1.2f;
			Values.mass = 1470;

			Values.engineMass = 100;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.29f;
		}
		
		else if(index == 39)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 300;
			Values.maxTorqueRPM = 3000;
			Values.torque = 410;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.3f;
			Values.RG = 1.3f;
			Values.mass = 1900;

			Values.engineMass = 130;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.35f;
		}
		else if(index == 40)
		{
			Values.isManual = true;
			Values.maxGear = 5;
			Values.hp = 230;
			Values.maxTorqueRPM = 3000;
			Values.torque = 290;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.1f;
			Values.RG = 1.1f;
			Values.mass = 1400;

			Values.engineMass = 130;
			Values.drivingWheel = Drivetrain.Transmissions.FWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 1;
			Values.shiftTime = 0.2f;
			Values.Cd = 0.28f;
		}
		else if(index == 41)
		{
			Values.isManual = true;
			Values.maxGear = 6;
			Values.hp = 280;
			Values.maxTorqueRPM = 3000;
			Values.torque = 300;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1.1f;
			Values.RG = 1.1f;
			Values.mass = 1410;

			Values.engineMass =130;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.3f;
			Values.Cd = 0.32f;
		}
		
		else if(index == 42)
		{
			Values.isManual = false;
			Values.maxGear = 7;
			Values.hp = 700;
			Values.maxTorqueRPM = 3000;
			Values.torque = 800;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.4f;
			Values.mass = 1570;

			Values.engineMass = 130;
			Values.drivingWheel = Drivetrain.Transmissions.AWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 2;
			Values.shiftTime = 0.15f;
			Values.Cd = 0.23f;
		}
		
		else if(index == 43)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 220;
			Values.maxTorqueRPM = 3000;
			Values.torque = 310;
			Values.maxPowerRpm = 7000;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.1f;
			Values.mass = 1570;

			Values.engineMass = 100;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.25f;
			Values.Cd = 0.27f;
		}
		
		else if(index == 44)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 190;
			Values.maxTorqueRPM = 3000;
			Values.torque = 220;
			Values.maxPowerRpm = 6800;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.1f;
			Values.mass = 1570;

			Values.engineMass = 100;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.3f;
			Values.Cd = 0.32f;
		}

		else if(index == 45)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 340;
			Values.maxTorqueRPM = 3500;
			Values.torque = 410;
			Values.maxPowerRpm = 6900;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.2f;
			Values.mass = 1650;

			Values.engineMass = 100;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.25f;
			Values.Cd = 0.31f;
		}
		
		else if(index == 46)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 220;
			Values.maxTorqueRPM = 2800;
			Values.torque = 320;
			Values.maxPowerRpm = 6900;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.2f;
			Values.mass = 1420;

			Values.engineMass = 100;
			Values.drivingWheel = Drivetrain.Transmissions.FWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.25f;
			Values.Cd = 0.29f;
		}
		
		else if(index == 47)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 240;
			Values.maxTorqueRPM = 2600;
			Values.torque = 300;
			Values.maxPowerRpm = 6800;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.2f;
			Values.mass = 1250;

			Values.engineMass = 100;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.25f;
			Values.Cd = 0.31f;
		}
		
		else if(index == 48)
		{
			Values.isManual = false;
			Values.maxGear = 5;
			Values.hp = 210;
			Values.maxTorqueRPM = 3000;
			Values.torque = 250;
			Values.maxPowerRpm = 6800;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.2f;
			Values.mass = 1400;

			Values.engineMass = 80;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 0;
			Values.shiftTime = 0.25f;
			Values.Cd = 0.31f;
		}
		else if(index == 49)
		{
			Values.isManual = false;
			Values.maxGear = 6;
			Values.hp = 280;
			Values.maxTorqueRPM = 3000;
			Values.torque = 450;
			Values.maxPowerRpm = 6800;
			Values.maxRpm = 8000;
			Values.price = 8000;
			Values.FG = 1;
			Values.RG = 1.2f;
			Values.mass = 1500;

			Values.engineMass = 80;
			Values.drivingWheel = Drivetrain.Transmissions.RWD;
			Values.ScaleWheelSize = 1;
			Values.hasTurbo = 1;
			Values.shiftTime = 0.25f;
			
			Values.Cd = 0.31f;
		}
		// Only d is null-checked, so the car must also carry Axles, MobileCarController, Rigidbody
		// and AerodynamicResistance. Values.price, engineMass, maxRpm and shiftTime are not copied
		// onto the car here. The multiplier and Calc calls run after power and torque are set, so
		// they use the new values.
		if(d != null)
		{
			d.maxPower = Values.hp;
			d.SetTransmission(Values.drivingWheel);
			d.transmission = Values.drivingWheel;
			d.maxTorque = Values.torque;
			d.sizeWheelScale = Values.ScaleWheelSize;
			
			d.maxPowerRPM = Values.maxPowerRpm;
			MB.maxGear = Values.maxGear;
			d.maxTorqueRPM = Values.maxTorqueRPM;
			
			rigidbody.mass = Values.mass;
			axles.frontAxle.forwardGripFactor = Values.FG;
			MB.isManual = Values.isManual;
			axles.rearAxle.forwardGripFactor = Values.RG;
			
			ar.Cx = Values.Cd;
			d.externalMultiplier = d.maxPower / d.originalMaxPower;
			d.CalcValues(1, false);
			d.CalcIdleThrottle();
			d.CalcClutchTorque();
		}
	}	
	/// <summary>
	/// Saves the current car's tuning under Values.CurrentCarIndex for initilize to read back.
	/// "GearNumber" becomes the actual ratio count. Axle values come from the axles field, which
	/// must already belong to Values.car. The single "brake" key takes the rear axle's torque.
	/// </summary>
	public void SaveCarValues()
	{
		MB = Values.car.GetComponent<MobileCarController>();
		Drivetrain d = Values.car.GetComponent<Drivetrain>();
		int length = d.gearRatios.Length;
		
		PlayerPrefs.SetInt("GearNumber",length);
		for(int i = 0; i < length; i++)
		{
			float set =  d.gearRatios[i];
			PlayerPrefs.SetFloat(i + "GearRatio" + Values.CurrentCarIndex, set);
		}
		PlayerPrefs.SetFloat("finalRatio" + Values.CurrentCarIndex, d.finalDriveRatio);
		PlayerPrefs.SetFloat("FsuspensionTravel" + Values.CurrentCarIndex, axles.frontAxle.suspensionTravel);
		PlayerPrefs.SetFloat("RsuspensionTravel" + Values.CurrentCarIndex, axles.rearAxle.suspensionTravel);
		PlayerPrefs.SetFloat("FsuspensionRate" + Values.CurrentCarIndex, axles.frontAxle.suspensionRate);
		PlayerPrefs.SetFloat("RsuspensionRate" + Values.CurrentCarIndex, axles.rearAxle.suspensionRate);
		PlayerPrefs.SetFloat("Fcamber" + Values.CurrentCarIndex, axles.frontAxle.camber);
		PlayerPrefs.SetFloat("Rcamber" + Values.CurrentCarIndex, axles.rearAxle.camber);
		
		PlayerPrefs.SetFloat("maxPower" + Values.CurrentCarIndex, d.maxPower);
		PlayerPrefs.SetFloat("maxTorque" + Values.CurrentCarIndex, d.maxTorque);
		PlayerPrefs.SetFloat("maxPowerRPM" + Values.CurrentCarIndex, d.maxPowerRPM);
		PlayerPrefs.SetFloat("maxTorqueRPM" + Values.CurrentCarIndex, d.maxTorqueRPM);
		
		PlayerPrefs.SetFloat("FforwardGripFactor" + Values.CurrentCarIndex, axles.frontAxle.forwardGripFactor);
		PlayerPrefs.SetFloat("GforwardGripFactor" + Values.CurrentCarIndex, axles.rearAxle.forwardGripFactor);
		
		PlayerPrefs.SetFloat("brake" + Values.CurrentCarIndex, axles.rearAxle.brakeFrictionTorque);
		
		PlayerPrefs.SetFloat("CarMass" + Values.CurrentCarIndex, Values.car.GetComponent<Rigidbody>().mass);
		PlayerPrefs.SetFloat("EngineMass" + Values.CurrentCarIndex, d.EngineMass);
		
		PlayerPrefs.SetInt("MaxGear" + Values.CurrentCarIndex, MB.maxGear);
				
		// Stored as 0/1, matching the way initilize reads "IsManual".
		int IsManual = 0;
		if(MB.isManual)
		{
			IsManual = 1;
		}
		PlayerPrefs.SetInt("IsManual" + Values.CurrentCarIndex, IsManual);
	}

	/// <summary>
	/// Stores the drive layout as "T" plus its name, which initilize decodes; the finer "DW" key is
	/// not written here.
	/// </summary>
	public void saveTransmission(GameObject car)
	{
		Drivetrain d = car.GetComponent<Drivetrain>();
		if(d.transmission == Drivetrain.Transmissions.AWD)
		{
			PlayerPrefs.SetString("TDR" + Values.CurrentCarIndex, "TAWD");
		}
		if(d.transmission == Drivetrain.Transmissions.RWD)
		{
			PlayerPrefs.SetString("TDR" + Values.CurrentCarIndex, "TRWD");
		}
		if(d.transmission == Drivetrain.Transmissions.FWD)
		{
			PlayerPrefs.SetString("TDR" + Values.CurrentCarIndex, "TFWD");
		}
	}

	/// <summary>
	/// Clears item flags 16, 17, 24, 25, 27 and 28 for the current slot.
	/// </summary>
	public void newEngine()
	{
		PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
		PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
		PlayerPrefs.SetInt("isSet" + 24 + "Car" + Values.CurrentCarIndex, 0);
		PlayerPrefs.SetInt("isSet" + 25 + "Car" + Values.CurrentCarIndex, 0);
		PlayerPrefs.SetInt("isSet" + 27 + "Car" + Values.CurrentCarIndex, 0);
		PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
	}
	/// <summary>
	/// Searches forward from the slot after the current one and wraps to slot 0. Setting j to -1
	/// makes the loop's increment restart at 0. Example: with five slots, current 3 and only slot 1
	/// occupied, slots 4 and 0 are passed and slot 1 is selected. When the current car is the only
	/// one, the search comes back to it.
	/// </summary>
	public void NextCar()
	{
		int i = Values.CurrentCarIndex;
		i++;
		if(i >= Values.cars.Length)
		{
			i = 0;
		}
		for(int j = i; j < Values.cars.Length; j++)
		{
			if(Values.cars[j] != null)
			{
				ChangeCar(j);
				break;
			}
			else if(j >= (Values.cars.Length - 1))
			{
				j = -1;
			}		
		}
	}
	/// <summary>
	/// Searches backward from the slot before the current one; a negative index wraps to the last
	/// slot. Example: with five slots, current 0 and slot 2 occupied, it tries 4, then 3, then
	/// selects 2.
	/// </summary>
	public void PrevCar()
	{
		int i = Values.CurrentCarIndex;
		i--;
		if(i < 0)
		{
			i = Values.cars.Length - 1;
		}
		for(int j = i; j < Values.cars.Length; j--)
		{
			if(j < 0)
			{
				j = Values.cars.Length - 1;
			}
			if(Values.cars[j] != null)
			{
				ChangeCar(j);
				break;
			}
		}
	}
	/// <summary>
	/// Visits every slot. Each occupied car is frozen on X and Z, its rotation zeroed, and placed
	/// at its menu spot. The car at index becomes Values.car with the "mobile" controller and
	/// automatic, non-stalling driving settings, and "lastCar" is saved. The others get the
	/// "external" controller and a disabled MobileCarController. A negative index selects nothing
	/// in the loop and recurses once with slot 2; if slot 2 is empty, no car is selected.
	/// </summary>
	public void ChangeCar(int index)
	{
		int i = 0;
		foreach(GameObject c in Values.cars)
		{
			if (c != null)
			{
				c.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
				c.transform.eulerAngles = Vector3.zero;
				SetToPos(i);
				if(i == index)
				{
					Values.car = c;
					
					
					// Set before SetWheelScale below, which reads the slot's grip keys through
					// this index.
					Values.CurrentCarIndex = i;	
					Values.wheelToSet = PlayerPrefs.GetInt("CarWheel" + i, Values.wheelToSet);
					
					c.GetComponent<MobileCarController>().Enabled = true;
					MobileCarController mc = c.GetComponent<MobileCarController>();
					Drivetrain d = c.GetComponent<Drivetrain>();
					// Components on the main camera refresh their cached references once
					// Values.car has changed.
					Camera.main.GetComponent<CreatTraffic>().updateReference();
					Camera.main.GetComponent<MainController>().UpdateReference();
					Camera.main.GetComponent<MenuControl>().updateReference();
					
					c.transform.GetComponent<CarDynamics>().SetController("mobile");
					// Picks random camera angles each time a car is selected.
					GetComponent<CarCameras>().xAngle = UnityEngine.Random.Range(170,70);
					GetComponent<CarCameras>().yAngle = UnityEngine.Random.Range(0,20);
					mc.isComp = true;
					d.automatic = true;
					d.canStall = false;
					d.autoClutch = true;
					d.autoReverse = true;
					mc.offsetX = 0.72f;
					PlayerPrefs.SetInt("lastCar", i);
					SetWheelScale(Values.car);
				}
				else
				{
					c.GetComponent<MobileCarController>().Enabled = false;
					c.transform.GetComponent<CarDynamics>().SetController("external");	
				}
			}
			i++;
		}
		if(index < 0)
		{
			ChangeCar(2);
		}
	}
	/// <summary>
	/// Stores the flag and mirrors it onto the current car's autoReverse. The UpDown gear buttons
	/// are shown only while auto shifting is off.
	/// </summary>
	public void AutoShiftingSetting(bool isAutoShiftubg)
	{
		Values.AutoShifting = isAutoShiftubg;
		if(Values.car)
		{
			Values.car.GetComponent<Drivetrain>().autoReverse = Values.AutoShifting;
		}
		mainController.UpDown.SetActive(!Values.AutoShifting);
	}
	/// <summary>
	/// In city mode, outside race modes 4 and -2, the car is respawned by MainController; otherwise
	/// it is placed at the current target. In race modes 4 and -2, isToRoadPressed stays true for
	/// one second, and ResetBoolIsToRoadPressed then places the car a second time.
	/// </summary>
	public void toRoad()
	{
		if(Values.isInCity &&Values.raceMode != 4 && Values.raceMode != -2)
		{
			mainController.SpawnCar();
		}
		else
		{
			TargetLook();
		}
		Values.car.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Values.car.transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		
		if(Values.raceMode == 4 || Values.raceMode == -2)
		{
			Values.isToRoadPressed = true;
			Invoke("ResetBoolIsToRoadPressed", 1f);
		}
	}
	/// <summary>
	/// Ends the one-second toRoad window and places the car on the current target again.
	/// </summary>
	private void ResetBoolIsToRoadPressed()
	{
		Values.isToRoadPressed = false;
		TargetLook();
	}
	/// <summary>
	/// Lifts the car 1.1 above the current target point, selects gear 2, faces it toward the next
	/// point and stops all motion. current_tar_index must be below the last index of
	/// current_target, because the next point is read.
	/// </summary>
	private void TargetLook()
	{
		CreatTraffic CT = Camera.main.GetComponent<CreatTraffic>();
		Vector3 pos = CT.current_target[CT.current_tar_index];
		pos.y += 1.1f;
		Values.car.transform.position = pos;
		Values.car.GetComponent<Drivetrain>().gear = 2;
		Values.car.transform.LookAt(CT.current_target[CT.current_tar_index + 1]);
		Values.car.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Values.car.transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}
	/// <summary>
	/// Moves slot i's car to its menu spot. If the car's height differs from the stored height by
	/// more than 1.5, it is put at the stored height and its pitch and roll are zeroed; otherwise
	/// it keeps its own height. Example: stored y 0.5 and car y 3 give y 0.5, while car y 0.8 stays
	/// at 0.8.
	/// </summary>
	public void SetToPos(int i)
	{
		Vector3 fixedHeight = GetComponent<MainController>().mainMenuCarPos[i];
		if(Mathf.Abs(fixedHeight.y - Values.cars[i].transform.position.y) > 1.5f )
		{
			fixedHeight.y =  GetComponent<MainController>().mainMenuCarPos[i].y;
			Vector3 eulerAngles = Values.cars[i].transform.eulerAngles;
			eulerAngles.x = 0;
			eulerAngles.z = 0;
			Values.cars[i].transform.eulerAngles = eulerAngles;
		}
		else
		{
			fixedHeight.y = Values.cars[i].transform.position.y;
		}
		Values.cars[i].transform.position = fixedHeight;
	}
	/// <summary>
	/// initilize calls this before the saved center of mass is applied, so COGs[i] keeps the
	/// prefab's value for ResetCog.
	/// </summary>
	public void setCogs(int i, GameObject Car)
	{
		Vector3 v = Car.transform.FindChild("COG").transform.localPosition;
		COGs[i] = v;
	}
	/// <summary>
	/// Saves the "COG" child's z under "COGx" and its y under "COGy", the swap that initilize
	/// undoes when reading.
	/// </summary>
	public void SaveCogs()
	{
		Vector3 cog = Values.car.transform.FindChild("COG").transform.localPosition;
		PlayerPrefs.SetFloat("COGx" + Values.CurrentCarIndex, cog.z);
		PlayerPrefs.SetFloat("COGy" + Values.CurrentCarIndex, cog.y);	
	}
	/// <summary>
	/// Restores the center of mass recorded for the current slot and moves the icon to match.
	/// </summary>
	public void ResetCog()
	{
		CarDynamics CD = Values.car.GetComponent<CarDynamics>();
		Vector3 cog = COGs[Values.CurrentCarIndex];
		CD.SetCenterOfMass(cog);
		setCogIcon();
	}

	/// <summary>
	/// While menu 22 is open, the COG icon is clamped to its box every frame.
	/// </summary>
	void Update () 
	{
		if(Values.menuIndex == 22)
		{
			onCogIconChanged();
		}
	}
	/// <summary>
	/// Converts the icon position into a center of mass. x is clamped to ±100 and becomes z =
	/// x/150, and y is clamped to ±50 and becomes y/180, so z stays within about ±0.667 and y
	/// within about ±0.278. Example: icon (75, 36) gives (0, 0.2, 0.5).
	/// </summary>
	public void COGChanged()
	{
		Vector3 v = COGIcon.transform.localPosition;
		v.x = Mathf.Clamp(v.x, -100, 100);
		v.y = Mathf.Clamp(v.y, -50, 50);
		float newXCenter = v.x / 150;
		float newYCenter = v.y / 180;
		Vector3 V = new Vector3(0, newYCenter, newXCenter);
		Values.car.GetComponent<CarDynamics>().SetCenterOfMass(V);
	}
	/// <summary>
	/// Inverse of COGChanged: z times 150 and y times 180 place the icon; no clamping here, because
	/// Update clamps while menu 22 is open.
	/// </summary>
	public void setCogIcon()
	{
		if(Values.car)
		{
			CarDynamics CD = Values.car.GetComponent<CarDynamics>();
			float xIcon = CD.centerOfMass.localPosition.z * 150;
			float yIcon = CD.centerOfMass.localPosition.y * 180;
			COGIcon.transform.localPosition = new Vector3(xIcon, yIcon, 0);
		}
	}
	/// <summary>
	/// Keeps the icon inside the same ±100 by ±50 box that COGChanged uses.
	/// </summary>
	public void onCogIconChanged()
	{
		if(COGIcon)
		{
			Vector3 v = COGIcon.transform.localPosition;
			v.x = Mathf.Clamp(v.x, -100, 100);
			v.y = Mathf.Clamp(v.y, -50, 50);
			COGIcon.transform.localPosition = v;
		}
	}
	/// <summary>
	/// Replaces the model under every wheel of both axles with prefab "w"+Values.wheelToSet, after
	/// preparing the wheel material. Each wheel must have a child named "w"; the new model takes
	/// that child's uniform x scale, is centered on the wheel and is named "w" so the next call
	/// finds it. Left-wheel models get their children turned by Rotate180.
	/// </summary>
	public void SetWheel(GameObject carInput)
	{
		CreateMatWheel(carInput);
		axles = carInput.GetComponent<Axles>();
		foreach (Wheel wheel in axles.frontAxle.wheels)
		{
			GameObject w = wheel.gameObject.transform.FindChild("w").gameObject;
			
			float size = w.transform.localScale.x;
			
			Vector3 scale = new Vector3(size, size, size);
			Destroy(w);
			GameObject wheel2 = null;
			
			wheel2 = Instantiate(Resources.Load("w" + Values.wheelToSet, typeof(GameObject)), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
					
			wheel2.transform.parent = wheel.transform;
		
			wheel.modelTransform = wheel2.transform;
			wheel.model = wheel2;
			wheel2.transform.localPosition = Vector3.zero;
			wheel2.transform.localScale = scale;
			wheel2.name = "w";
			if(wheel == axles.frontAxle.leftWheel)
			{
				Rotate180(wheel2);
			}
		}
		foreach (Wheel wheel in axles.rearAxle.wheels)
		{
			GameObject w = wheel.gameObject.transform.FindChild("w").gameObject;
					
			float size = w.transform.localScale.x;
			
			Vector3 scale = new Vector3(size, size, size);
			Destroy(w);
			GameObject wheel2 = null;
			wheel2 = Instantiate(Resources.Load("w" + Values.wheelToSet, typeof(GameObject)), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
			
			wheel2.transform.parent = wheel.transform;
		
			wheel.modelTransform = wheel2.transform;
			wheel.model = wheel2;
			wheel2.transform.localPosition = Vector3.zero;
			wheel2.name = "w";
			wheel2.transform.localScale = scale;
			if(wheel == axles.rearAxle.leftWheel)
			{
				Rotate180(wheel2);
			}
		}
	}
	/// <summary>
	/// Sets the world rotation of each direct child to (0, -180, 0), replacing any orientation it
	/// had.
	/// </summary>
	private void Rotate180(GameObject parent)
	{
		foreach(Transform t in parent.transform)
		{
			Vector3 r = new Vector3(0,-180,0);
			t.eulerAngles = r;
		}
	}
	/// <summary>
	/// The clicked object's name is the wheel number, so it must be integer text, or int.Parse
	/// throws FormatException.
	/// </summary>
	public void SetIndexOfWheel(GameObject parnet)
	{
		Values.CurrentWheelMat = null;
		Values.wheelToSet = int.Parse(parnet.name);
		SetWheel(Values.car);
	}
	/// <summary>
	/// The body color follows the picker only between OnColorChangedStarted and OnColorChangedEnd.
	/// </summary>
	public void OnColorChanged()
	{
		if(Values.ColorChangeStarted)
		{
			Values.car.GetComponent<BrakeLights>().CarMaterial.color = CollorPicker.GetComponent<UIColorPicker>().value;
		}
	}
	/// <summary>
	/// The reflect color is the gray level 1 minus the slider value, with alpha 0 because new
	/// Color() starts at zero. Example: slider 0.25 gives gray 0.75. _Shininess is fixed at 1.
	/// </summary>
	public void OnShininessChangedCar()
	{
		float value = 1 - shininessCar.GetComponent<UIScrollBar>().value;
		Color c = new Color();
		c.r = value;
		c.b = value;
		c.g = value;
		Values.car.GetComponent<BrakeLights>().CarMaterial.SetColor("_ReflectColor", c);
		Values.car.GetComponent<BrakeLights>().CarMaterial.SetFloat("_Shininess", 1);
	}
	/// <summary>
	/// Same mapping as the body version, applied to the wheel material.
	/// </summary>
	public void OnShininessChangedWheel()
	{
		float value = 1 - shininessWheel.GetComponent<UIScrollBar>().value;
		Color c = new Color();
		c.r = value;
		c.b = value;
		c.g = value;
		Values.car.GetComponent<BrakeLights>().WheelMaterial.SetColor("_ReflectColor", c);
		Values.car.GetComponent<BrakeLights>().WheelMaterial.SetFloat("_Shininess", 1);
	}
	/// <summary>
	/// The wheel color follows its picker only while its drag flag is set.
	/// </summary>
	public void OnColorChangedWheel()
	{
		if(Values.ColorChangeStartedWheel)
		{
			Values.car.GetComponent<BrakeLights>().WheelMaterial.color = CollorPickerWheel.GetComponent<UIColorPicker>().value;
		}
	}
	/// <summary>
	/// Opens the body color drag window.
	/// </summary>
	public void OnColorChangedStarted()
	{
		Values.ColorChangeStarted = true;
	}
	/// <summary>
	/// Closes the body color drag window.
	/// </summary>
	public void OnColorChangedEnd()
	{
		Values.ColorChangeStarted = false;
	}
	/// <summary>
	/// Opens the wheel color drag window.
	/// </summary>
	public void OnColorChangedStartedW()
	{
		Values.ColorChangeStartedWheel = true;
	}
	/// <summary>
	/// Closes the wheel color drag window.
	/// </summary>
	public void OnColorChangedEndW()
	{
		Values.ColorChangeStartedWheel = false;
	}
	/// <summary>
	/// Stores a color as four float keys, name plus ".r", ".g", ".b" and ".a".
	/// </summary>
	public static void SetColor(string name, Color color)
	{
		PlayerPrefs.SetFloat(name + ".r", color.r);
		PlayerPrefs.SetFloat(name + ".g", color.g);
		PlayerPrefs.SetFloat(name + ".b", color.b);
		PlayerPrefs.SetFloat(name + ".a", color.a);
	}
	
	/// <summary>
	/// Each channel falls back to the default's channel on its own, so a partly saved color mixes
	/// saved and default values.
	/// </summary>
	public static Color GetColor(string name, Color defaultValue) {
		Color color = new Color();
		 
		color.r = PlayerPrefs.GetFloat(name + ".r", defaultValue.r);
		color.g = PlayerPrefs.GetFloat(name + ".g", defaultValue.g);
		color.b = PlayerPrefs.GetFloat(name + ".b", defaultValue.b);
		color.a = PlayerPrefs.GetFloat(name + ".a", defaultValue.a);
		 
		return color;
	}
	/// <summary>
	/// The key names match the reads in toAfterStart; the chosen wheel model is saved with the
	/// colors.
	/// </summary>
	public void SaveColors()
	{
		
		SetColor("Car" + Values.CurrentCarIndex +"W", Values.car.GetComponent<BrakeLights>().WheelMaterial.color);
		
		PlayerPrefs.SetInt("CarWheel" + Values.CurrentCarIndex, Values.wheelToSet);
		
		SetColor("CarColor" + Values.CurrentCarIndex, Values.car.GetComponent<BrakeLights>().CarMaterial.color);
		
		SetColor("CarColorReflective" + Values.CurrentCarIndex, Values.car.GetComponent<BrakeLights>().CarMaterial.GetColor("_ReflectColor"));
	}
	
	/// <summary>
	/// Joins 11 fields with '?' in the order marked 0 to 10. Power and torque are cut to integers,
	/// for example 480.7 becomes "480", and the mass field is body mass plus EngineMass.
	/// Float.ToString uses the current culture, so the decimal separator can differ between
	/// devices.
	/// </summary>
	public string SetStrToSend()
	{
		string strToSend = string.Empty;
		Drivetrain DrivetrainTemp = Values.car.GetComponent<Drivetrain>();
		Drivetrain d = Values.car.GetComponent<Drivetrain>();
		AerodynamicResistance ar = Values.car.GetComponent<AerodynamicResistance>();
		Rigidbody rb = Values.car.GetComponent<Rigidbody>();
		Axles ax = Values.car.GetComponent<Axles>();
		string maxPower = ((int)DrivetrainTemp.maxPower).ToString();//0
		string maxPowerRPM = DrivetrainTemp.maxPowerRPM.ToString();///1
		string mass = (rb.mass + DrivetrainTemp.EngineMass ).ToString();///2
		string maxTorque = ((int)DrivetrainTemp.maxTorque).ToString();///3
		string maxTorqueRPM = DrivetrainTemp.maxTorqueRPM.ToString();///4
		string Cd = Values.car.GetComponent<AerodynamicResistance>().Cx.ToString();///5
		string maxRPM = DrivetrainTemp.maxRPM.ToString();//6
		string transmission = DrivetrainTemp.transmission.ToString();//7
		string maxGear = Values.car.GetComponent<MobileCarController>().maxGear.ToString();//8	
		string ff = ax.frontAxle.forwardGripFactor.ToString();//9
		string rf = ax.rearAxle.forwardGripFactor.ToString();//10
		strToSend = maxPower + "?" + maxPowerRPM  + "?" + mass  + "?" + maxTorque + "?" + maxTorqueRPM
			+ "?" + Cd + "?" + maxRPM + "?" + transmission  + "?" + maxGear   + "?" + ff + "?" +rf;
		return strToSend;
	}
	/// <summary>
	/// Eight '?'-separated fields: the body color's r, g, b, a, then the reflect color's r, g, b,
	/// a.
	/// </summary>
	public string SetStrToSendCarColor()
	{
		string strToSend = string.Empty;
		Color c = Values.car.GetComponent<BrakeLights>().CarMaterial.color;
		strToSend = c.r + "?" + c.g + "?" + c.b + "?" + c.a;
		c = Values.car.GetComponent<BrakeLights>().CarMaterial.GetColor("_ReflectColor");
		strToSend = strToSend + "?" + c.r  + "?" + c.g  + "?" + c.b  + "?" + c.a; 
		return strToSend;
	}
	/// <summary>
	/// Four '?'-separated fields with the wheel color's r, g, b and a.
	/// </summary>
	public string SetStrToSendCarWheelColor()
	{
		string strToSend = string.Empty;
		Color c = Values.car.GetComponent<BrakeLights>().WheelMaterial.color;
		strToSend = c.r + "?" + c.g + "?" + c.b + "?" + c.a;
		return strToSend;
	}
	/// <summary>
	/// Eight '?'-separated fields: suspension travel, rate and camber front then rear for each,
	/// then front and rear forward grip.
	/// </summary>
	public string SetStrToSendCarSuspention()
	{
		string strToSend = string.Empty;
		string p = "?";
		Axles ax = Values.car.GetComponent<Axles>();
		strToSend = ax.frontAxle.suspensionTravel + "?" + ax.rearAxle.suspensionTravel + "?" + ax.frontAxle.suspensionRate + "?" +
			ax.rearAxle.suspensionRate + "?" + ax.frontAxle.camber + "?" + ax.rearAxle.camber + "?" + 
				ax.frontAxle.forwardGripFactor + "?" + ax.rearAxle.forwardGripFactor;
		return strToSend;
	}
	/// <summary>
	/// Returns the saved wheel model for the current slot, or Values.wheelToSet when none is saved.
	/// </summary>
	public string SetStrToSendCarWheelToSet()
	{
		int i = PlayerPrefs.GetInt("CarWheel" + Values.CurrentCarIndex, Values.wheelToSet);		
		return i.ToString();	
	}
}

/*
 * Keeps the game's shared state in static fields that the scripts read and write directly: the two
 * cars, the current car's spec, money, controls, menu state, and race and online-race progress and
 * results. Its methods derive a race's prize from its distance, price a car by its shop place, add
 * to money and save it, and give MD5 hex digests.
 */
using UnityEngine;

public static class Values
{
	// cars
	public static GameObject car;
	/// <summary>
	/// The opponent: the AI's copy in a race with the AI, or the car built from the other player's
	/// messages online; MainMenuOpen destroys it and sets it to null.
	/// </summary>
	public static GameObject car2;
	public static GameObject[] cars;
	public static int CurrentCarIndex;
	public static GameObject DriftCar1;
	public static GameObject LastCar;
	public static GameObject LeaderCar;
	public static MainController mainController;
	public static Material CurrentWheelMat;
	public static Material WSet;
	public static int wheelToSet;

	// car spec, filled by SetCar.setCarValues
	public static float hp;
	public static float torque;
	public static float maxTorqueRPM;
	public static float maxPowerRpm;
	public static float maxRpm;
	public static float mass;
	public static float FG;
	public static float RG;
	public static float Cd;
	public static float ScaleWheelSize;
	public static float shiftTime;
	public static int maxGear;
	public static int price;
	public static int hasTurbo;
	public static int engineMass;
	public static bool isManual;
	public static Drivetrain.Transmissions drivingWheel;

	// money, read from PlayerPrefs in MainController.Awake
	public static int money;

	// controls
	public static int steering = 0; // 0 wheel, 1 tilt, 2 analog, 3 left/right buttons
	public static float SWsensitivity = 300f;
	public static bool AutoShifting;
	public static float AlhaOnPressed = 1f;
	public static float AlphaOnRealesed = 0.5f;
	public static float analog_y_pos;
	public static float JoyStickX;
	public static float JoyStickY;
	public static bool isCamChangingWithJoy;
	public static bool showSteeringWheel;
	public static bool show_dash;
	public static bool isFollowOneRow;
	public static bool CarOnGarage = true;
	public static bool isInCity;
	public static bool ColorChangeStarted;
	public static bool ColorChangeStartedWheel;

	// menus
	public static int menuIndex = 0;
	/// <summary>
	/// What MainController.SetMessage shows; set it before calling, as AssetLoader does.
	/// </summary>
	public static string StringMessage = "";
	public static string yes_noText = "";
	public static int yes_noIndex;
	/// <summary>
	/// Chooses the OK dialog's text in MainController.NotEnoughMoney: 1 not enough money, 2 garage
	/// full; any other value leaves the label as it was.
	/// </summary>
	public static int OkButtonIndex;
	public static int AdsTypeCounter;

	// racing
	public static int raceMode; // -2 against the AI car, 0 free drive, 4 online with traffic, other > 0 online
	public static int PlaceToRace; // 0 Finish500, 1 Finish1000, 2 and 3 Finish2000
	public static int choosedRacing; // -1: the opponent is a copy of the player's car
	/// <summary>
	/// Place 2 (2000 m) pays 3000 for a win and, below, 1500 for a loss.
	/// </summary>
	public static int MoneyIfWin { get { return 1000 * (PlaceToRace + 1); } } // a race's prize, by its distance
	public static int MoneyIfLose { get { return 500 * (PlaceToRace + 1); } }
	public static bool RaceStarted;
	public static bool start;
	public static bool carFinished;
	public static bool car2Finished;
	public static bool WaitingForCar2;
	/// <summary>
	/// The start side, 0 or 1: the master picks it at random and the other client takes 1 minus it,
	/// so the two cars start on opposite sides.
	/// </summary>
	public static int LeftRightPos;
	public static bool isTriggering1;
	public static bool isTriggering2;
	public static bool isTriggering3;
	public static bool isTriggering4;
	public static bool DestroyAllTrafficCars;
	public static int CreatedTrafficCarNumber;
	public static bool isToRoadPressed;
	public static bool isStartedTreeStates;
	public static bool isLastRaceRecorded;

	// online
	public static bool isReadyMultRaceCar2;
	/// <summary>
	/// The opponent's state from MultiPlayerPosControl.SendValue index 0; LoadMultiRace resets it
	/// to 0.
	/// </summary>
	public static int stateOfMultiRaceCar2;
	public static bool isReceivedFinishValueMulti;
	public static float TimeMultiRaceCarFinish;
	public static float MultiRaceCar100km;
	public static float MultiRaceCar200km;
	public static float MultiRaceCar500km;
	public static float MultiRaceCarMaxSpeed;
	public static int OnlineRaceWin;
	public static int OnlineRaceLose;
	public static int OnlineRaceCount;
	public static float toPostTime100;
	public static float toPostTime200;
	public static float toPostTime500;
	public static float toPostMaxSpeed;
	public static int PlayerID;
	public static string PlayerName = "";

	// showroom price by place in the shop (SetCar.CarOrder runs from 190 hp to 1115 hp)
	private static int[] prices = new int[50]{
		8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000, 17000,
		20000, 22000, 24000, 26000, 28000, 30000, 32000, 35000, 38000, 41000,
		45000, 50000, 55000, 60000, 65000, 70000, 75000, 80000, 90000, 100000,
		110000, 120000, 130000, 140000, 150000, 160000, 170000, 180000, 190000, 200000,
		220000, 240000, 260000, 280000, 300000, 320000, 340000, 360000, 400000, 450000};

	/// <summary>
	/// Place 0 costs 8000 and place 49 costs 450000; an index outside 0..49 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static int carPrice(int shopIndex)
	{
		return prices[shopIndex];
	}

	/// <summary>
	/// A negative amount pays: money of 10000 and an amount of -8000 leave 2000, saved under
	/// "money", the key MainController.Awake reads back.
	/// </summary>
	public static void UpdateMoney(int amount)
	{
		money += amount;
		PlayerPrefs.SetInt("money", money);
	}

	/// <summary>
	/// Each of MD5's 16 digest bytes becomes two lowercase hex digits, so the result always has 32
	/// characters; a byte of 10 becomes "0a".
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strToEncrypt);
		byte[] hashBytes = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);
		string hashString = "";
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += hashBytes[i].ToString("x2");
		}
		return hashString;
	}
}

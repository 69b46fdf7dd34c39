using UnityEngine;

public class MainController : MonoBehaviour
{
	public CreatTraffic CT;
	public Car2Controller c2c;
	public MultiPlayer multiPlayer;

	public GameObject CarCharacteristicsMenu;
	public GameObject[] GObj;
	public GameObject ToRoadRacing;
	public GameObject UpDown;
	// the index is the menu number: 0 garage, 8 car shop, 10 race, 13 ok dialog, 14 yes/no dialog,
	// 15 pause, 19 multiplayer, 20 finish, 21 loading overlay, 22 centre of gravity editor
	public GameObject[] menues;
	public GameObject[] buttons;
	public Transform[] mainMenuCarPlaces;
	public Vector3[] mainMenuCarPos;
	public Vector3 mainMenuCamPos;
	public Transform spawnPoint;
	public int PrevMenuIndex;

	public UILabel messageLabel;
	public UILabel yesNoLabel;
	public UILabel okLabel;

	private SetCar SC;
	private SellCars sellCars;
	private Racing racing;
	private MobileCarController carController;
	private Rigidbody carBody;

	public int menuIndex
	{
		get { return Values.menuIndex; }
		set { Values.menuIndex = value; }
	}

	void Awake()
	{
		CT = GetComponent<CreatTraffic>();
		c2c = GetComponent<Car2Controller>();
		multiPlayer = GetComponent<MultiPlayer>();
		SC = GetComponent<SetCar>();
		sellCars = GetComponent<SellCars>();
		racing = GetComponent<Racing>();

		Values.money = PlayerPrefs.GetInt("money", 10000);
		Values.steering = PlayerPrefs.GetInt("steering", 0);
		Values.PlayerName = PlayerPrefs.GetString("PlayerName", "");
		Values.OnlineRaceWin = PlayerPrefs.GetInt("OnlineRaceWin", 0);
		Values.OnlineRaceLose = PlayerPrefs.GetInt("OnlineRaceLose", 0);
		Values.OnlineRaceCount = PlayerPrefs.GetInt("OnlineRaceCount", 0);
		Values.raceMode = 0;
		Values.CarOnGarage = true;
		showMenu(0);
	}

	// SetCar.Awake calls this just before it builds the saved cars.
	public void InitilizeMenuCarPos()
	{
		mainMenuCarPos = new Vector3[mainMenuCarPlaces.Length];
		for (int i = 0; i < mainMenuCarPlaces.Length; i++)
		{
			mainMenuCarPos[i] = mainMenuCarPlaces[i].position;
		}

		bool hasCar = false;
		for (int i = 0; i < Values.cars.Length; i++)
		{
			if (PlayerPrefs.HasKey("OIndex" + i))
			{
				hasCar = true;
			}
		}
		if (!hasCar)
		{
			PlayerPrefs.SetInt("OIndex0", 0); // a new player gets the first car of the shop
		}
	}

	public void UpdateReference()
	{
		if (Values.car)
		{
			carController = Values.car.GetComponent<MobileCarController>();
			carBody = Values.car.GetComponent<Rigidbody>();
		}
	}

	public void showMenu(int index)
	{
		for (int i = 0; i < menues.Length; i++)
		{
			if (menues[i])
			{
				menues[i].SetActive(i == index);
			}
		}
		Values.menuIndex = index;
	}

	public void showMenu2(int index)
	{
		if (index == 14)
		{
			yesNoLabel.text = Values.yes_noText;
		}
		menues[index].SetActive(true);
	}

	public void HideMenu2(int index)
	{
		menues[index].SetActive(false);
	}

	// flag and n are not used: the message is shown the same way for every caller.
	public void SetMessage(int seconds, Color colour, int size, bool flag, int n)
	{
		messageLabel.text = Values.StringMessage;
		messageLabel.color = colour;
		messageLabel.fontSize = size;
		messageLabel.gameObject.SetActive(true);
		CancelInvoke("HideMessage");
		Invoke("HideMessage", seconds);
	}

	void HideMessage()
	{
		messageLabel.gameObject.SetActive(false);
	}

	public void NotEnoughMoney()
	{
		if (Values.OkButtonIndex == 1)
		{
			okLabel.text = "Not enough money!";
		}
		else if (Values.OkButtonIndex == 2)
		{
			okLabel.text = "There is no free place in your garage.\nSell a car first.";
		}
		showMenu2(13);
	}

	public void FinishMenu()
	{
		showMenu(20);
		GetComponent<HSController>().PostBestScores(); // posts only with a nickname
	}

	public void MainMenuOpen()
	{
		Values.raceMode = 0;
		Values.RaceStarted = false;
		Values.start = false;
		Values.carFinished = false;
		Values.car2Finished = false;
		Values.WaitingForCar2 = false;
		GetComponent<TrafficControl>().CancelInvoke("InstantiateTrafficCar2");
		SC.CancelInvoke("ResetBoolIsToRoadPressed"); // toRoad's pending move back to the road (in a race)
		Values.isToRoadPressed = false;
		if (Values.car2)
		{
			Destroy(Values.car2);
			Values.car2 = null;
		}
		if (Values.DriftCar1)
		{
			Destroy(Values.DriftCar1);
			Values.DriftCar1 = null;
		}
		Values.CarOnGarage = true;
		Values.showSteeringWheel = false;
		Values.show_dash = false;
		Time.timeScale = 1;
		showMenu(0);
		carBody.velocity = Vector3.zero;
		carBody.angularVelocity = Vector3.zero;
		SC.ChangeCar(Values.CurrentCarIndex);
	}

	public void Pause()
	{
		PrevMenuIndex = Values.menuIndex;
		Time.timeScale = 0;
		showMenu(15);
	}

	public void Back()
	{
		if (Values.menuIndex == 15) // from the pause menu back to the drive or the race
		{
			Time.timeScale = 1;
			showMenu(PrevMenuIndex);
			return;
		}
		if (PrevMenuIndex == 8) // from the car shop
		{
			sellCars.ClearAll();
			transform.position = mainMenuCamPos;
			transform.LookAt(Values.car.transform);
		}
		showMenu(0);
	}

	public void MultiPlayer()
	{
		showMenu(19);
		multiPlayer.JoinGame();
	}

	public void SpawnCar()
	{
		Values.car.transform.position = spawnPoint.position;
		Values.car.transform.rotation = spawnPoint.rotation;
		Rigidbody body = Values.car.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.constraints = RigidbodyConstraints.None;
	}

	// ways in: what the buttons of the garage menu call

	public void FreeDrive()
	{
		Values.raceMode = 0;
		Values.isInCity = true;
		Values.isFollowOneRow = false;
		showMenu(-1);
		SpawnCar();
		DriveCar();
		carController.isComp = false;
		carController.state = 3; // driving: state 1, the garage hold, would clear the auto reverse
		CT.Pointer.gameObject.SetActive(false);
		SC.GUIset(-1);
		SC.CreateDrifterCars();
		racing.TreeControllFreeDrive();
	}

	// place: 0 500 m, 1 1000 m, 2 2000 m; the opponent is the AI driving a copy of the player's car
	public void RaceWithAI(int place)
	{
		if (Values.car2)
		{
			Destroy(Values.car2);
			Values.car2 = null;
		}
		Values.raceMode = -2;
		Values.PlaceToRace = place;
		Values.choosedRacing = -1;
		showMenu(10);
		DriveCar();
		SC.GUIset(10);
		SC.AutoShiftingSetting(false); // gears by hand in a race: the up/down buttons shown
		carController.ready = false;
		racing.resetValue();
		racing.StartRacing(SC.CarOrder[PlayerPrefs.GetInt("OIndex" + Values.CurrentCarIndex, 0)]);
		// both cars roll to the stop line
		carController.state = 2;
		Values.car2.GetComponent<MouseCarController>().state = 2;
	}

	// the finish menu's restart: the race just run, again (against the AI at the same distance, or online)
	public void RestartRace()
	{
		if (Values.raceMode == -2)
		{
			RaceWithAI(Values.PlaceToRace);
		}
		else
		{
			racing.RestartMultiRacing();
		}
	}

	public void CarShop()
	{
		PrevMenuIndex = 8;
		showMenu(8);
		sellCars.Initialize();
	}

	public void CogEditor()
	{
		PrevMenuIndex = 22;
		showMenu(22);
		SC.setCogIcon();
	}

	// 0 steering wheel, 1 tilt, 2 analog stick, 3 left/right buttons
	public void SetSteering(int mode)
	{
		Values.steering = mode;
		PlayerPrefs.SetInt("steering", mode);
	}

	public void DriveCar()
	{
		Values.CarOnGarage = false;
		Values.showSteeringWheel = true;
		Values.show_dash = true;
		carBody.constraints = RigidbodyConstraints.None;
		Values.car.GetComponent<CarDynamics>().SetController("mobile");
		CarCamerasController cc = GetComponent<CarCamerasController>();
		cc.SetCamera(cc.i, Values.car.transform, false);
	}
}

using UnityEngine;

/// <summary>
/// Online play on the main camera (with a PhotonView): joins a room, sends the player's car setup,
/// result and chat to the other player over receiveValueStr, and sets the online race up.
/// Kinds: 0 result "time?t100?t200?t500?maxSpeed?t200", 1 car model, 2 engine (SetCar.SetStrToSend),
/// 3 body colours, 4 suspension, 5 chat line, 6 rim model, 7 rim colour (the last of the setup),
/// 8 race "raceMode?PlaceToRace?LeftRightPos of the master".
/// </summary>
public class MultiPlayer : Photon.MonoBehaviour {

	private SetCar SC;
	private Racing racing;

	void Awake()
	{
		SC = GetComponent<SetCar>();
		racing = GetComponent<Racing>();
	}

	public void JoinGame()
	{
		PhotonNetwork.ConnectUsingSettings("1.0");
		PhotonNetwork.CreateRoom(Values.PlayerName);
		GetComponent<HSController>().SetPlayerCurrentRoom(Values.PlayerName);
		// the player's car joins the room: its updates go out from now on
		Values.car.GetComponent<PhotonView>().viewID = PhotonNetwork.AllocateViewID();
		// The one who joins sends first; the master answers when the setup has arrived.
		if (!PhotonNetwork.isMasterClient)
		{
			SendCar();
		}
	}

	public void sendValueStr(int kind, string value, string playerName)
	{
		photonView.RPC("receiveValueStr", PhotonTargets.Others, kind, value, playerName);
	}

	void SendCar()
	{
		string name = Values.PlayerName;
		sendValueStr(1, Values.car.GetComponent<MobileCarController>().carID.ToString(), name);
		sendValueStr(2, SC.SetStrToSend(), name);
		sendValueStr(3, SC.SetStrToSendCarColor(), name);
		sendValueStr(4, SC.SetStrToSendCarSuspention(), name);
		sendValueStr(6, SC.SetStrToSendCarWheelToSet(), name);
		sendValueStr(7, SC.SetStrToSendCarWheelColor(), name);
	}

	[PunRPC]
	public void receiveValueStr(int kind, string value, string playerName)
	{
		string[] s = value.Split('?');
		GameObject car2 = Values.car2;
		if (kind == 0)
		{
			Values.TimeMultiRaceCarFinish = float.Parse(s[0]);
			Values.MultiRaceCar100km = float.Parse(s[1]);
			Values.MultiRaceCar200km = float.Parse(s[2]);
			Values.MultiRaceCar500km = float.Parse(s[3]);
			Values.MultiRaceCarMaxSpeed = float.Parse(s[4]);
			Values.isReceivedFinishValueMulti = true;
			// the results label shows the opponent's time from here
			racing.carTimer2ToFinish = Values.TimeMultiRaceCarFinish;
		}
		else if (kind == 1)
		{
			int id = int.Parse(value);
			if (car2)
			{
				Destroy(car2);
			}
			car2 = Instantiate(Resources.Load("car" + id, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
			Values.car2 = car2;
			car2.GetComponent<MobileCarController>().onLineCar = true;
			car2.GetComponent<MobileCarController>().carID = id;
			car2.GetComponent<CarDynamics>().SetController("external");
			SC.CreateSkid(car2);
			SC.setCarValues(id, car2);
		}
		else if (kind == 2)
		{
			Drivetrain d = car2.GetComponent<Drivetrain>();
			Axles ax = car2.GetComponent<Axles>();
			d.maxPower = float.Parse(s[0]);
			d.maxPowerRPM = float.Parse(s[1]);
			// the sender adds its engine mass to the body's
			car2.GetComponent<Rigidbody>().mass = float.Parse(s[2]) - d.EngineMass;
			d.maxTorque = float.Parse(s[3]);
			d.maxTorqueRPM = float.Parse(s[4]);
			car2.GetComponent<AerodynamicResistance>().Cx = float.Parse(s[5]);
			d.maxRPM = float.Parse(s[6]);
			d.transmission = (Drivetrain.Transmissions)System.Enum.Parse(typeof(Drivetrain.Transmissions), s[7]);
			d.SetTransmission(d.transmission);
			car2.GetComponent<MobileCarController>().maxGear = int.Parse(s[8]);
			ax.frontAxle.forwardGripFactor = float.Parse(s[9]);
			ax.rearAxle.forwardGripFactor = float.Parse(s[10]);
			d.externalMultiplier = d.maxPower / d.originalMaxPower;
			d.CalcIdleThrottle();
			d.CalcClutchTorque();
			SC.SetWheelScale(car2);
		}
		else if (kind == 3)
		{
			Material body = car2.GetComponent<BrakeLights>().CarMaterial;
			body.color = ToColor(s, 0);
			body.SetColor("_ReflectColor", ToColor(s, 4));
		}
		else if (kind == 4)
		{
			Axles ax = car2.GetComponent<Axles>();
			ax.frontAxle.suspensionTravel = float.Parse(s[0]);
			ax.rearAxle.suspensionTravel = float.Parse(s[1]);
			ax.frontAxle.suspensionRate = float.Parse(s[2]);
			ax.rearAxle.suspensionRate = float.Parse(s[3]);
			ax.frontAxle.camber = float.Parse(s[4]);
			ax.rearAxle.camber = float.Parse(s[5]);
			ax.frontAxle.forwardGripFactor = float.Parse(s[6]);
			ax.rearAxle.forwardGripFactor = float.Parse(s[7]);
			car2.GetComponent<CarDynamics>().SetWheelsParams();
		}
		else if (kind == 5)
		{
			GetComponent<ChatControll>().onChatMessageReceived(value);
		}
		else if (kind == 6)
		{
			// SetWheel takes the rim from Values.wheelToSet, which belongs to the player's car
			int playerWheel = Values.wheelToSet;
			Values.wheelToSet = int.Parse(value);
			SC.SetWheel(car2);
			Values.wheelToSet = playerWheel;
		}
		else if (kind == 7)
		{
			car2.GetComponent<BrakeLights>().WheelMaterial.color = ToColor(s, 0);
			if (PhotonNetwork.isMasterClient)
			{
				SendCar();
				int mode = Values.raceMode > 0 ? Values.raceMode : 4;
				int leftRight = Random.Range(0, 2);
				sendValueStr(8, mode + "?" + Values.PlaceToRace + "?" + leftRight, Values.PlayerName);
				StartMultiRace(mode, Values.PlaceToRace, leftRight);
			}
		}
		else if (kind == 8)
		{
			StartMultiRace(int.Parse(s[0]), int.Parse(s[1]), 1 - int.Parse(s[2]));
		}
	}

	Color ToColor(string[] s, int i)
	{
		Color c = new Color();
		c.r = float.Parse(s[i]);
		c.g = float.Parse(s[i + 1]);
		c.b = float.Parse(s[i + 2]);
		c.a = float.Parse(s[i + 3]);
		return c;
	}

	void StartMultiRace(int mode, int place, int leftRight)
	{
		Values.raceMode = mode;
		Values.PlaceToRace = place;
		Values.LeftRightPos = leftRight;
		LoadMultiRace();
	}

	public void LoadMultiRace()
	{
		MobileCarController mb = Values.car.GetComponent<MobileCarController>();
		Rigidbody rb = Values.car.GetComponent<Rigidbody>();
		GetComponent<MainController>().showMenu(10);
		GetComponent<MainController>().DriveCar();
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		SC.GUIset(10);
		racing.resetValue();
		racing.StartRacing(Values.car2.GetComponent<MobileCarController>().carID);
		Values.isReadyMultRaceCar2 = false;
		Values.stateOfMultiRaceCar2 = 0;
		Values.car2.GetComponent<MultiPlayerPosControl>().isReceived = false;
		mb.ready = false;
		// the player's car rolls to the stop line; the other side learns it over SendValue
		mb.state = 2;
		Values.car.GetComponent<PhotonView>().RPC("SendValue", PhotonTargets.Others, 0, 1);
	}
}

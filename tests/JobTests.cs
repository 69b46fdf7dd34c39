// One test per job that needs no server: the job played through the host's commands, its result checked.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from Play's constructor: a reset scene, emptied PlayerPrefs and the NoServer
/// URL, so nothing online answers. Play.Dispose resets the scene again, and the test assembly turns
/// off parallel runs, so tests never share the static game state.
/// </summary>
public class JobTests : Play
{
	static string Label(string name)
	{
		return Scene.Find(name).GetComponent<UILabel>().text;
	}

	static float Kmh()
	{
		return Values.car.GetComponent<Drivetrain>().velo * 3.6f;
	}

	[Fact]
	public void GarageStartBuildsTheSavedCarsWithTheirTuning()
	{
		// A new player owns one car, in slot 0; slot 1 is empty.
		Assert.NotNull(Values.cars[0]);
		Assert.Null(Values.cars[1]);
		// PlayerPrefs live in memory for the whole process, so "restart" rebuilds the garage from
		// what SaveColors and BuyCar stored.
		Do("click MainController.CarShop", "click SellCars.BuyCar", "click SetCar.SetIndexOfWheel 7", "click SetCar.SaveColors", "restart");
		Assert.NotNull(Values.cars[1]);
		// After the restart, the car bought last is the current one.
		Assert.Same(Values.cars[1], Values.car);
		Assert.Equal("rim7", Values.car.GetComponent<Axles>().rearAxle.rightWheel.model.transform.GetChild(0).name);
		// Back on car 0, saving stores that car's rim index under CarWheel0; the test expects 45
		// there.
		Do("click SetCar.PrevCar", "click SetCar.SaveColors");
		Assert.Equal(45, PlayerPrefs.GetInt("CarWheel0"));
	}

	[Fact]
	public void SwitchBetweenOwnedCars()
	{
		// With cars in slots 0 and 1, SetCar.NextCar from slot 1 is expected to come round to slot
		// 0.
		Do("click MainController.CarShop", "click SellCars.NextCar", "click SellCars.BuyCar", "click SetCar.NextCar");
		Assert.Equal(0, Values.CurrentCarIndex);
		Assert.Same(Values.cars[0], Values.car);
		Do("click SetCar.PrevCar");
		Assert.Same(Values.cars[1], Values.car);
		Assert.Equal("car37", Values.car.name);
	}

	[Fact]
	public void CarShopBrowsesTheCarsWithTheirStats()
	{
		// The arrow buttons are taken before the shop opens: index 4 steps back, index 3 steps
		// forward.
		GameObject previous = Cam<MainController>().buttons[4], next = Cam<MainController>().buttons[3];
		Do("click MainController.CarShop");
		Assert.False(previous.activeSelf);
		Do("click SellCars.NextCar");
		Assert.Contains("220hp\n310Nm\nGears:5\nRWD\nAuto\nMass:1700\nCd:0.39\nTurbo:1", Label("labelCarChar"));
		Assert.True(previous.activeSelf);
		// One click plus 48 more reach the 50th shop car, where the forward arrow hides.
		for (int k = 1; k < 49; k++)
			Do("click SellCars.NextCar");
		Assert.False(next.activeSelf);
		// Reopening the shop starts again at the first car, so the arrows swap visibility back.
		Do("click MainController.Back", "click MainController.CarShop");
		Assert.True(next.activeSelf);
		Assert.False(previous.activeSelf);
	}

	[Fact]
	public void BuyACarIntoTheFirstFreeSlot()
	{
		Do("click MainController.CarShop", "click SellCars.NextCar", "click SellCars.BuyCar");
		// The starting 10000, less the 9000 price of the second shop car.
		Assert.Equal(10000 - 9000, Values.money);
		Assert.Equal("car37", Values.cars[1].name);
		Assert.Same(Values.cars[1], Values.car);
		Assert.Equal(5, Values.car.GetComponent<MobileCarController>().maxGear);
		Assert.Equal(0, Values.menuIndex);
	}

	[Fact]
	public void SellTheCurrentCar()
	{
		Do("click MainController.CarShop", "click SellCars.NextCar", "click SellCars.BuyCar");
		// Set by hand so the test can see that selling also removes tuning keys.
		PlayerPrefs.SetInt("ABS1", 0); // as a tuning menu does
		Do("click SetCar.SellCar", "run 0.1");
		Assert.Null(Values.cars[1]);
		// Every key of slot 1 must be gone, not just the model index.
		Assert.False(PlayerPrefs.HasKey("OIndex1") || PlayerPrefs.HasKey("MaxGear1") || PlayerPrefs.HasKey("2GearRatio1") || PlayerPrefs.HasKey("ABS1"));
		Assert.Same(Values.cars[0], Values.car);
	}

	[Fact]
	public void TuningIsKeptAndResetToStock()
	{
		// The component is changed directly; only the two Save commands then write it to
		// PlayerPrefs.
		Values.car.GetComponent<Drivetrain>().maxPower = 300; // as a tuning menu does
		Values.car.GetComponent<Drivetrain>().transmission = Drivetrain.Transmissions.FWD;
		Do("click SetCar.SaveCarValues", "click SetCar.saveTransmission car44", "restart");
		Assert.Equal(300, Values.car.GetComponent<Drivetrain>().maxPower);
		Assert.Equal(Drivetrain.Transmissions.FWD, Values.car.GetComponent<Drivetrain>().transmission);
		Do("click SetCar.ResetToStock", "restart");
		// The stock values of the starting car.
		Assert.Equal(190, Values.car.GetComponent<Drivetrain>().maxPower);
		Assert.Equal(Drivetrain.Transmissions.RWD, Values.car.GetComponent<Drivetrain>().transmission);
	}

	[Fact]
	public void PaintIsSavedAndRestoredAtTheNextStart()
	{
		// With shininess 0.25, the expected reflect colour is grey 0.75 (1 − 0.25) with alpha 0.
		Do("set CollorPicker 1 0 0", "set CollorPickerWheel 1 1 0", "set shininessCar 0.25");
		Assert.Equal(new Color(.75f, .75f, .75f, 0), Values.car.GetComponent<BrakeLights>().CarMaterial.GetColor("_ReflectColor"));
		Do("click SetCar.SaveColors", "restart");
		BrakeLights b = Values.car.GetComponent<BrakeLights>();
		Assert.Equal(Color.red, b.CarMaterial.color);
		Assert.Equal(new Color(1, 1, 0, 1), b.WheelMaterial.color);
	}

	[Fact]
	public void RimsAreReplacedOnAllWheels()
	{
		// A short run lets the new rims be put in place before they are read.
		Do("click SetCar.SetIndexOfWheel 12", "run 0.1");
		Axles a = Values.car.GetComponent<Axles>();
		foreach (Wheel w in new[] { a.frontAxle.leftWheel, a.frontAxle.rightWheel, a.rearAxle.leftWheel, a.rearAxle.rightWheel })
			Assert.Equal("rim12", w.model.transform.GetChild(0).name);
		// Left rims are turned 180° about y and right rims are not; the last argument compares to
		// one decimal place.
		Assert.Equal(180, a.frontAxle.leftWheel.model.transform.GetChild(0).eulerAngles.y, 1);
		Assert.Equal(0, a.frontAxle.rightWheel.model.transform.GetChild(0).eulerAngles.y, 1);
		// Rear wheels are expected to be wider than the front ones.
		Assert.True(a.rearAxle.leftWheel.width > a.frontAxle.leftWheel.width);
	}

	[Fact]
	public void CentreOfGravityEditorMovesAndSavesTheCog()
	{
		// One frame in the editor clamps the icon from (180, −90) to (100, −50).
		Do("click MainController.CogEditor", "set COGIcon 180 -90", "run 0.02");
		Assert.Equal(new Vector3(100, -50, 0), Cam<SetCar>().COGIcon.localPosition);
		Do("click SetCar.COGChanged", "click SetCar.SaveCogs");
		Vector3 cog = Values.car.GetComponent<CarDynamics>().centerOfMass.localPosition;
		// Applying the icon must move the centre of mass from its default of (0, 0.3, 0.1).
		Assert.NotEqual(new Vector3(0, .3f, .1f), cog);
		Do("restart");
		Assert.Equal(cog, Values.car.GetComponent<CarDynamics>().centerOfMass.localPosition);
	}

	[Fact]
	public void DriveWithTheTouchHud()
	{
		Do("click MainController.FreeDrive", "hold gas", "run 3", "release gas");
		float fast = Kmh();
		Assert.True(fast > 30, "speed " + fast);
		// One second of the brake button must at least halve the speed.
		Do("touch brake 1");
		Assert.True(Kmh() < fast / 2, "speed after braking " + Kmh());
		Do("touch 280,449 0.3 100,-100"); // the steering wheel drawn at 120..440 x 189..509 px turned right
		Assert.True(Values.car.GetComponent<CarController>().steerInput > .2f);
		Do("hold brake", "run 3", "release brake"); // at a stop the brake backs the car up
		Assert.True(Kmh() < -10, "speed " + Kmh());
		Do("touch 280,449 0.3 100,-100", "run 1"); // released in reverse, the wheel comes back to centre
		Assert.Equal(0, Values.car.GetComponent<MobileCarController>().steeringWheelsteerAngle);
		// While paused, two seconds pass with the car standing still; Back resumes it.
		Do("touch pause");
		Vector3 at = Values.car.transform.position;
		Do("run 2");
		Assert.Equal(at, Values.car.transform.position);
		Do("click MainController.Back", "run 0.1");
		Assert.NotEqual(at, Values.car.transform.position);
	}

	[Fact]
	public void WorldTriggersWhileDriving()
	{
		// The bonus trigger adds 500 to the starting 10000 and marks bonus1 as taken.
		Do("click MainController.FreeDrive", "goto 500");
		Assert.Equal(10500, Values.money);
		Assert.Equal(1, PlayerPrefs.GetInt("bonus1"));
		// Free drive respawns the car at the spawn point after water.
		Do("goto water");
		Assert.Equal("After the shower...", Values.StringMessage);
		Assert.True(Vector3.Distance(Cam<MainController>().spawnPoint.position, Values.car.transform.position) < 1);
		// In an AI race, water instead ends at the main menu, with the car at its garage place.
		Do("touch pause", "click MainController.MainMenuOpen", "click MainController.RaceWithAI 0", "goto water", "run 1.5");
		Assert.Equal(0, Values.menuIndex); // water in a race: the main menu, the car left at its garage place
		Assert.True(Vector3.Distance(Cam<MainController>().mainMenuCarPos[0], Values.car.transform.position) < 2);
	}

	[Fact]
	public void RaceAgainstTheAiCarShowsTheResults()
	{
		// Fifty seconds of throttle is enough to finish; menu 20 shows the results.
		Do("click MainController.RaceWithAI 0", "hold gas", "run 50");
		Assert.Equal(20, Values.menuIndex);
		Assert.Equal("500 m: " + PlayerPrefs.GetFloat("best500m").ToString("0.00") + " s", Label("FinishLabel.500m"));
		// The outcome is read from the label, so both a win and a loss pass; the money must change
		// by the matching amount.
		bool won = Label("FinishLabel.result") == "You won!";
		Assert.NotEqual(10000, Values.money);
		Assert.Equal(10000 + (won ? Values.MoneyIfWin : -Values.MoneyIfLose), Values.money);
	}

	[Fact]
	public void FreeDriveStartTree()
	{
		// The start-tree materials: after 6.5 s, lamp 7 is green and lamp 0 has gone dark.
		Material[] lights = Cam<Racing>().materials;
		Do("click MainController.FreeDrive");
		Assert.Equal(1, lights[0].GetFloat("_Intensity"));
		Do("run 6.5");
		Assert.Equal(Color.green, lights[7].color);
		Assert.Equal(0, lights[0].GetFloat("_Intensity"));
	}

	[Fact]
	public void AdsRewardAndTimedAd()
	{
		Do("click AdsControl.ShowRewardedVideo");
		Assert.Equal(13000, Values.money);
		// 82 s covers the first timed ad: the warning at 80 s, the ad 2 s later.
		Do("click MainController.FreeDrive", "run 82");
		Assert.Equal(1, AppodealAds.Unity.Api.Appodeal.shows.GetValueOrDefault(1));
	}

	[Fact]
	public void CameraJoystickFieldOfViewAndModes()
	{
		Do("click MainController.FreeDrive", "set fieldOfView 1");
		Assert.Equal(100, Camera.main.fieldOfView);
		// Dragging the camera joystick raises both the yaw and the height.
		Do("touch joy 0.5 30,20");
		Assert.True(Cam<CarCameras>().yawAngle > 0 && Cam<CarCameras>().height > 1.5f);
		Do("touch camera");
		Assert.Equal(1, Cam<CarCamerasController>().i);
	}

	[Fact]
	public void BrakeLightsFadeAndAirDrag()
	{
		Do("click MainController.FreeDrive", "hold gas", "run 3");
		Assert.True(Values.car.GetComponent<AerodynamicResistance>().dragForce > 0);
		// While the brake is held, the brake-light intensity goes above 1; 0.3 s after release it
		// is back to 0.
		Material brake = Values.car.GetComponent<BrakeLights>().brakeLights;
		Do("release gas", "hold brake", "run 0.3");
		Assert.True(brake.GetFloat("_Intensity") > 1);
		Do("release brake", "run 0.3");
		Assert.Equal(0, brake.GetFloat("_Intensity"));
	}

	[Fact]
	public void WorldPartsLoadAndUnload()
	{
		Do("click loadingParts.loadTerrain");
		Assert.Equal(loadingParts.partPosition[2].position, loadingParts.terrain.transform.position);
		Do("click loadingParts.loadBridge", "click loadingParts.loadSellCarPart");
		Assert.Equal(loadingParts.partPosition[1].position, loadingParts.bridge.transform.position);
		// Parts that were loaded are destroyed, so they test false as Unity objects; the city and
		// garage parts are only deactivated.
		Do("click loadingParts.destroyTerrain", "click loadingParts.destroyCity", "click loadingParts.destroyGarage",
			"click loadingParts.destroyBridge", "click loadingParts.destroySellCarPart");
		Assert.False(loadingParts.terrain || loadingParts.bridge || loadingParts.sellCarPart);
		Assert.False(Scene.Find("cityPart").activeSelf);
		Assert.False(Scene.Find("garagePart").activeSelf);
		// isEmpty tests a 4×2×6 box: the test expects it to be occupied at x −200 and free at x
		// −230.
		Assert.False(loadingParts.isEmpty(new Vector3(-200, 117, 200), new Vector3(4, 2, 6), Vector3.zero));
		Assert.True(loadingParts.isEmpty(new Vector3(-230, 117, 200), new Vector3(4, 2, 6), Vector3.zero));
	}

	[Fact]
	public void DriftCarCirclesTheTargets()
	{
		Do("click MainController.FreeDrive");
		MouseCarController drifter = Values.DriftCar1.GetComponent<MouseCarController>();
		Assert.True(drifter.isDrifterCar);
		HashSet<int> reached = new HashSet<int>();
		bool handbrake = false;
		// Seventeen one-second steps must visit four different targets and use the handbrake at
		// least once.
		for (int k = 0; k < 17; k++)
		{
			Do("run 1");
			reached.Add(drifter.current_tar_index);
			handbrake |= drifter.handbrakeInput > 0;
		}
		Assert.Equal(4, reached.Count);
		Assert.True(handbrake);
		int at = drifter.current_tar_index;
		// Placing the car on a trigger that is not a target must leave the target index unchanged.
		Values.DriftCar1.transform.position = Scene.Find("row1").transform.position; // a trigger that is no drift target
		Do("run 0.04");
		Assert.Equal(at, drifter.current_tar_index);
	}
}

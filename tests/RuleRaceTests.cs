// The rules of driving and racing that the jobs rest on: gears, race timing and best times, traffic, the AI's lanes,
// the online result.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleRaceTests : Play
{
	// Frames run until the race starts (GO); the cars have been set rolling to the line.
	void Go()
	{
		while (!Values.RaceStarted && Time.time < 40)
			Do("run 0.02");
		Assert.True(Values.RaceStarted);
	}

	// The player's car driven at kmh for the given seconds: the test stands for the engine, setting the speed each frame.
	// Returns the race clock at the last frame the car was within 500 m of the start line.
	float Speed(float kmh, float seconds)
	{
		Racing r = Cam<Racing>();
		float within500 = 0;
		for (int k = (int)Math.Round(seconds / 0.02); k > 0; k--)
		{
			Values.car.GetComponent<Rigidbody>().velocity = Values.car.GetComponent<Drivetrain>().Heading() * (kmh / 3.6f);
			Do("run 0.02");
			if (Vector3.Distance(Values.car.transform.position, r.startLine.transform.position) < 500)
				within500 = r.TimerOverAll;
		}
		return within500;
	}

	static List<GameObject> Traffic()
	{
		return Frame.objects.FindAll(g => g && !g.IsAsset && g.GetComponent<TrafficCarScript>());
	}

	// The lanes of rows 1..4, as Car2Controller and SetCar.RowToDrive have them.
	static Vector3[][] Lanes()
	{
		CreatTraffic ct = Cam<CreatTraffic>();
		return new[] { ct.targetsLeft, ct.targetsMiddle3, ct.targetsMiddle2, ct.targetsRight };
	}

	// The gear buttons: ignored while shifting is automatic; up refused at the last gear (maxGear + 1) with a message;
	// down into reverse refused during a race with a message, allowed in free drive.
	[Fact]
	public void GearRefusals()
	{
		Do("click MainController.RaceWithAI 0", "touch down");
		Assert.Equal(1, Values.car.GetComponent<Drivetrain>().gear);
		Assert.Equal("You do not need the reverse gear now...", Values.StringMessage);
		Do("click MainController.MainMenuOpen", "click MainController.FreeDrive", "touch up");
		Drivetrain d = Values.car.GetComponent<Drivetrain>();
		Assert.Equal(1, d.gear);
		int last = Values.car.GetComponent<MobileCarController>().maxGear + 1;
		Do("touch AutoManualShifting");
		for (int g = 2; g <= last; g++)
			Do("touch up");
		Assert.Equal(last, d.gear);
		Assert.NotEqual("It is the last gear...", Values.StringMessage);
		Do("touch up");
		Assert.Equal(last, d.gear);
		Assert.Equal("It is the last gear...", Values.StringMessage);
		for (int g = last; g > 0; g--)
			Do("touch down");
		Assert.Equal(0, d.gear);
	}

	// The H-shifter of a manual car follows the finger that took it, also after another finger lifts and a new one
	// lands: a finger held between the gear columns (the knob pinned to the neutral row, away from the finger) keeps the
	// gear.
	[Fact]
	public void ManualShifterFollowsItsOwnFinger()
	{
		PlayerPrefs.SetInt("IsManual0", 1);
		Do("restart", "click MainController.FreeDrive", "touch 164,445 0.3 -70,60", "run 0.2");
		Drivetrain d = Values.car.GetComponent<Drivetrain>();
		Assert.Equal(2, d.gear);
		Do("hold gas", "hold 115,530", "release gas", "run 0.1", "hold 90,150", "run 0.1");
		Assert.Equal(2, d.gear);
	}

	// Race timing (2000 m against the AI): 0-100 is the clock until the first frame at 100 km/h or more; 100-200 adds up
	// the time between 100 and 200, starts again below 100, stops above 200; 500 m is the clock while within 500 m of
	// the line; the top speed. At the finish they are shown and, with no bests yet, saved as the bests.
	[Fact]
	public void RaceTimesFollowTheSpeed()
	{
		Do("click MainController.RaceWithAI 2", "hold gas");
		Go();
		Racing r = Cam<Racing>();
		Speed(60, 1);
		float t100 = r.TimerOverAll;
		Assert.Equal(t100, r.timeTo100);
		Speed(120, 2);
		Assert.Equal(t100, r.timeTo100, 3);
		Assert.Equal(2, r.timeTo200, 1);
		Speed(80, 0.1f);
		Assert.Equal(0, r.timeTo200);
		Speed(150, 3.5f);
		Speed(210, 0.1f);
		float t500 = Speed(150, 8);
		Assert.Equal(3.5, r.timeTo200, 1);
		Assert.True(t500 > 0 && t500 < r.TimerOverAll);
		Assert.Equal(t500, r.timeTo500);
		Do("goto Finish2000", "run 0.1");
		Assert.Equal(20, Values.menuIndex);
		Assert.Equal("0-100 km/h: " + t100.ToString("0.00") + " s", Scene.Find("FinishLabel.0-100").GetComponent<UILabel>().text);
		Assert.Equal("100-200 km/h: 3.50 s", Scene.Find("FinishLabel.100-200").GetComponent<UILabel>().text);
		Assert.Equal("Top speed: 210 km/h", Scene.Find("FinishLabel.maxSpeed").GetComponent<UILabel>().text);
		Assert.Equal(t100, PlayerPrefs.GetFloat("best0_100"));
		Assert.Equal(r.timeTo200, PlayerPrefs.GetFloat("best100_200"));
		Assert.Equal(t500, PlayerPrefs.GetFloat("best500m"));
		Assert.Equal(210, PlayerPrefs.GetFloat("bestSpeed"), 1);
		Assert.Equal(t100, Values.toPostTime100);
	}

	// Best times are replaced only by better ones (a lower time, a higher top speed); a 100-200 time of 3 s or less is
	// not kept.
	[Fact]
	public void BestTimesKeptOnlyWhenBetter()
	{
		PlayerPrefs.SetFloat("best0_100", 0.5f);
		PlayerPrefs.SetFloat("best500m", 999);
		PlayerPrefs.SetFloat("bestSpeed", 300);
		Do("click MainController.RaceWithAI 2", "hold gas");
		Go();
		Speed(60, 1);
		Speed(150, 2.5f);
		Speed(210, 0.1f);
		Do("goto Finish2000", "run 0.1");
		Racing r = Cam<Racing>();
		Assert.Equal(2.5, r.timeTo200, 1);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("best0_100"));
		Assert.False(PlayerPrefs.HasKey("best100_200"));
		Assert.Equal(r.timeTo500, PlayerPrefs.GetFloat("best500m"));
		Assert.Equal(300, PlayerPrefs.GetFloat("bestSpeed"));
		Assert.Equal(0, Values.toPostTime100);
		Assert.Equal(r.timeTo500, Values.toPostTime500);
	}

	// Traffic from the timer: frames run (gas held) until n traffic cars are on the road.
	List<GameObject> Traffic(int n)
	{
		while (Traffic().Count < n && Time.time < 60)
			Do("run 0.1");
		return Traffic();
	}

	// A traffic car is removed (and the count of traffic cars goes down) once it is more than 145 + 10 m further from
	// its lane's end than the last racer (against the AI: the player's car), that is more than 155 m behind; when either
	// racer hits it in menu 11; and every one in menu 0, 9 or 19.
	[Fact]
	public void TrafficRemovedBehindTheLastRacer()
	{
		Do("click MainController.RaceWithAI 1", "hold gas");
		Go();
		List<GameObject> traffic = Traffic(2);
		int n = Values.CreatedTrafficCarNumber;
		TrafficControl tc = Cam<TrafficControl>();
		Vector3 d = (tc.to1.position - tc.From1.position).normalized, car = Values.car.transform.position;
		for (int i = 0; i < 2; i++)
			traffic[i].transform.position += d * (Vector3.Dot(car - traffic[i].transform.position, d) - (i == 0 ? 150 : 170));
		Do("run 0.02");
		Assert.True(traffic[0]);
		Assert.False(traffic[1]);
		Assert.Equal(n - 1, Values.CreatedTrafficCarNumber);
		traffic = Traffic(2);
		Do("click MainController.showMenu 11");
		traffic[0].transform.position = Values.car2.transform.position + Values.car2.transform.forward * 3;
		traffic[1].transform.position = Values.car.transform.position + Values.car.transform.forward * 3;
		Do("run 0.2");
		Assert.False(traffic[0] || traffic[1]);
		Assert.Equal(Traffic().Count, Values.CreatedTrafficCarNumber);
		Do("click MainController.showMenu 9");
		Assert.Equal(0, Values.CreatedTrafficCarNumber);
		Assert.Empty(Traffic());
	}

	// The AI's row triggers, each on its row's lane where Car2Controller puts it ahead of the AI, mark a traffic car in
	// their row (Values.isTriggering1..4) only while the race runs; a traffic car leaving clears the mark.
	[Fact]
	public void RowTriggersMarkTrafficOnlyInTheRace()
	{
		Do("click MainController.RaceWithAI 0", "hold gas");
		Go();
		Transform traffic = Traffic(1)[0].transform;
		Car2Controller c2 = Cam<Car2Controller>();
		Vector3[][] lanes = Lanes();
		for (int row = 1; row <= 4; row++)
		{
			traffic.position = lanes[row - 1][c2.current_Index + c2.toAdd];
			Do("run 0.02");
			Assert.Equal(new[] { row == 1, row == 2, row == 3, row == 4 }, new[] { Values.isTriggering1, Values.isTriggering2, Values.isTriggering3, Values.isTriggering4 });
			traffic.position += traffic.forward * 100;
			Do("run 0.02");
			Assert.False(Values.isTriggering1 || Values.isTriggering2 || Values.isTriggering3 || Values.isTriggering4);
		}
		Do("click MainController.RaceWithAI 0");
		traffic.position = c2.row1Trigger.position;
		Do("run 0.02");
		Assert.False(Values.isTriggering1);
	}

	// The lanes as the game's code has them: the left button takes the car a row up, which lies to its left, the right
	// button a row down; cars in neighbouring lanes pass each other without touching (traffic put in the rows on both
	// sides, 30 m ahead of the player).
	[Fact]
	public void LaneButtonsAndTrafficInTheNextLanes()
	{
		Do("click MainController.RaceWithAI 1", "hold gas");
		Go();
		List<GameObject> traffic = Traffic(2).GetRange(0, 2);
		Transform car = Values.car.transform;
		Vector3 right = car.rotation * Vector3.right, start = car.position;
		Do("touch up", "touch left", "run 3", "touch up");
		Assert.True(Vector3.Dot(car.position - start, right) < -2);
		Vector3[][] lanes = Lanes();
		int row = Values.car.GetComponent<MobileCarController>().currentRow;
		int ahead = (int)Math.Round(Vector3.Dot(car.position - lanes[0][0], (lanes[0][1] - lanes[0][0]).normalized) / 10) + 3;
		traffic[0].transform.position = lanes[row - 2][ahead];
		traffic[1].transform.position = lanes[row][ahead];
		Do("run 6");
		Assert.All(traffic, t => Assert.True(Vector3.Dot(t.transform.position - car.position, car.forward) < -5));
		Assert.True(Values.car.GetComponent<Drivetrain>().velo * 3.6f > 60);
		start = car.position;
		Do("touch right", "touch right", "run 3");
		Assert.True(Vector3.Dot(car.position - start, right) > 4);
	}

	// The AI car's lane (Car2Controller, during the race): a marked row moves it to a free one; from row 2 or 3 with both
	// neighbours free, a heading below 116 degrees moves it up a row, else down. { row, marks 1..4, heading, new row }
	[Fact]
	public void AiCarChangesLaneByHeading()
	{
		Do("click MainController.RaceWithAI 0", "hold gas");
		Go();
		Car2Controller c2 = Cam<Car2Controller>();
		Vector3[][] lanes = Lanes();
		int[][] cases = { new[] { 1, 1, 0, 0, 0, 117, 2 }, new[] { 2, 0, 1, 0, 0, 100, 3 }, new[] { 2, 0, 1, 0, 0, 130, 1 },
			new[] { 2, 1, 1, 0, 0, 117, 3 }, new[] { 2, 0, 1, 1, 0, 117, 1 }, new[] { 3, 0, 0, 1, 0, 100, 4 },
			new[] { 3, 0, 0, 1, 0, 130, 2 }, new[] { 3, 0, 1, 1, 0, 117, 4 }, new[] { 3, 0, 0, 1, 1, 117, 2 }, new[] { 4, 0, 0, 0, 1, 117, 3 } };
		foreach (int[] c in cases)
		{
			c2.SetRowCar2(c[0]);
			Values.isTriggering1 = c[1] == 1;
			Values.isTriggering2 = c[2] == 1;
			Values.isTriggering3 = c[3] == 1;
			Values.isTriggering4 = c[4] == 1;
			Values.car2.transform.eulerAngles = new Vector3(0, c[5], 0);
			Do("run 0.02");
			Assert.Equal(c[6], c2.i);
			Assert.Same(lanes[c[6] - 1], Values.car2.GetComponent<MouseCarController>().targets);
		}
	}

	// The AI car at 40 m/s looks 3 waypoints ahead, fewer near the end of its lane: carried along the lane to its end,
	// 3 m left of it, it steers right every frame.
	[Fact]
	public void AiCarLooksAheadUpToTheEndOfItsLane()
	{
		Do("click MainController.RaceWithAI 2", "hold gas");
		Go();
		MouseCarController mc = Values.car2.GetComponent<MouseCarController>();
		Transform car2 = Values.car2.transform;
		Vector3[] lane = mc.targets;
		for (int k = mc.current_tar_index + 1; k < lane.Length - 2; k++)
		{
			car2.rotation = Quaternion.LookRotation(lane[k + 1] - lane[k]);
			car2.position = lane[k] - car2.rotation * Vector3.right * 3;
			Values.car2.GetComponent<Rigidbody>().velocity = car2.forward * 40;
			Do("run 0.02");
			Assert.True(mc.steerInput > 0, "waypoint " + k);
		}
	}

	// The online race's result: kind 0 "time?0-100?100-200?500 m?top speed" fills the opponent's values; at the finish
	// the race is counted once, on top of the counts saved before the start, as lost (-500) when the opponent's time has
	// come first. Restart runs the online race again.
	[Fact]
	public void OnlineRaceLostWhenTheOpponentFinishedFirst()
	{
		foreach (string count in new[] { "OnlineRaceWin", "OnlineRaceLose", "OnlineRaceCount" })
			PlayerPrefs.SetInt(count, 2);
		Do("restart", "click MainController.MultiPlayer", "remote 1 5", "remote 2 300?6000?1600?400?4500?0.3?7000?AWD?6?1?1",
			"remote 3 1?0?0?1?0.5?0.5?0.5?1", "remote 4 0.2?0.2?20000?20000?0?0?1?1", "remote 6 3", "remote 7 0?0?1?1",
			"hold gas", "run 12", "remote rolling", "remote ready");
		Go();
		Do("run 1", "remote 0 0.8?4.5?2.25?0.8?150?2.25");
		Assert.Equal(0.8f, Values.TimeMultiRaceCarFinish);
		Assert.Equal(4.5f, Values.MultiRaceCar100km);
		Assert.Equal(2.25f, Values.MultiRaceCar200km);
		Assert.Equal(0.8f, Values.MultiRaceCar500km);
		Assert.Equal(150, Values.MultiRaceCarMaxSpeed);
		Do("goto Finish500", "run 1.5");
		Assert.Equal(20, Values.menuIndex);
		Assert.False(PlayerPrefs.HasKey("best0_100")); // 100 km/h never reached: no 0-100 time
		Assert.Contains(PhotonNetwork.sent, m => (string)m[0] == "receiveValueStr" && (int)m[1] == 0);
		Assert.Equal(3, Values.OnlineRaceCount);
		Assert.Equal(2, Values.OnlineRaceWin);
		Assert.Equal(3, Values.OnlineRaceLose);
		Assert.Equal(9500, Values.money);
		Assert.Equal("Opponent: 0.80 s", Scene.Find("multiResult.time2").GetComponent<UILabel>().text);
		Assert.Equal("You lost!", Scene.Find("multiResult.result").GetComponent<UILabel>().text);
		Do("click restartButton");
		Assert.Equal(4, Values.raceMode);
		Assert.True(Values.car2.GetComponent<MobileCarController>().onLineCar);
	}
}

// One test per job that talks to the web server stand-in (started by Play on a free port).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobOnlineTests : Play
{
	public JobOnlineTests() : base(online: true)
	{
	}

	// The nickname accepted: the multiplayer lobby (menu 19), connected, in an own room.
	void Join(string name)
	{
		Do("type inputText " + name, "click HSController.CheckName", "run 0.5");
	}

	// The opponent's car setup arrives (model 5, engine, colours, suspension, rims); the last one brings its car in.
	void Opponent()
	{
		Do("remote 1 5", "remote 2 300?6000?1600?400?4500?0.3?7000?AWD?6?1?1", "remote 3 1?0?0?1?0.5?0.5?0.5?1",
			"remote 4 0.2?0.2?20000?20000?0?0?1?1", "remote 6 3", "remote 7 0?0?1?1");
	}

	static string Label(string name)
	{
		return Scene.Find(name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void MultiplayerRaceAgainstTheRemotePlayer()
	{
		Join("Bob");
		Opponent();
		Assert.Equal(300, Values.car2.GetComponent<Drivetrain>().maxPower);
		Assert.Equal(Drivetrain.Transmissions.AWD, Values.car2.GetComponent<Drivetrain>().transmission);
		Do("hold gas", "run 12", "remote rolling", "remote ready", "run 5");
		// the opponent's updates: it drives on at 100 km/h, steering, with its headlights on; ours go out with our pose
		Vector3 at = Values.car2.transform.position;
		Do("remote pose 100 0.6 0 2", "run 0.5");
		Assert.InRange(Vector3.Distance(at, Values.car2.transform.position), 10, 18);
		Assert.Equal(0.6f, Values.car2.GetComponent<CarController>().steerInput);
		Assert.True(Values.car2.GetComponent<BrakeLights>().HLight.enabled);
		Assert.InRange(Vector3.Distance(Values.car.transform.position, (Vector3)Values.car.GetComponent<PhotonView>().written[0]), 0, 1);
		Assert.Null(Values.car2.GetComponent<PhotonView>().written);
		Do("run 33");
		Assert.Equal(1, Values.OnlineRaceCount);
		Assert.Equal(1, Values.OnlineRaceWin); // no time of the opponent's yet: won
		Do("remote 0 38.5?6.2?9.8?38.5?160?9.8");
		Assert.Equal("Opponent: 38.50 s", Label("multiResult.time2"));
	}

	[Fact]
	public void ChatSendsAndReceivesLines()
	{
		Join("Ann");
		Do("click ChatControll.ShowChatFull", "type chatInput hello there", "click ChatControll.onChatEntered", "remote 5 [99ff00]Bob[-]: [ffffff]hi Ann[-]");
		Assert.True(Scene.Find("chatFull").activeSelf);
		Assert.EndsWith("[99ff00]Ann[-]: [ffffff]hello there[-]\n[99ff00]Bob[-]: [ffffff]hi Ann[-]", Label("chatFullText"));
	}

	[Fact]
	public void NicknameIsFilteredCheckedAndSaved()
	{
		Join(" Ca%rl_");
		Assert.Equal("Carl", PlayerPrefs.GetString("PlayerName"));
		Assert.Equal(1, Values.PlayerID);
		Assert.Equal(19, Values.menuIndex);
	}

	[Fact]
	public void LeaderboardAndMoneyToAFriend()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma for the decimal point; the server writes a dot
		TextWriter stdout = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		Join("Eve");
		Console.SetOut(stdout);
		Assert.Contains("playerdata?id=1&PlayerCurrentRoom=Eve&Index=2", printed.ToString()); // the room posted under the id
		Assert.DoesNotContain("id=0&", printed.ToString());
		Do("click MainController.MainMenuOpen", "click MainController.RaceWithAI 0", "hold gas", "run 22", "touch up", "run 4", "touch up", "run 4", "touch up", "run 20", "release gas");
		Do("click HSController.ShowLeaderboards", "run 0.2");
		Assert.Equal("Eve", Label("leaderboard0").Trim());
		Assert.Equal(Values.toPostTime100.ToString("F") + "s", Label("leaderboard1"));
		int money = Values.money;
		Do("click HSController.SendMoneyToFriend 2 700", "restart");
		Assert.Equal(money - 700, Values.money);
		Join("Finn");
		Do("click HSController.CheckMoneyToRecieve");
		Assert.Equal(money, Values.money);
	}

	[Fact]
	public void CarInteriorIsDownloadedAndKept()
	{
		Do("click SetCar.LoadOrNotInterior");
		Assert.True(Scene.Find("menu14").activeSelf);
		Do("click SetCar.LoadInterier", "click MainController.HideMenu2 14", "run 0.2");
		Assert.NotNull(Values.car.transform.Find("interior44(Clone)"));
		Do("restart", "run 0.2");
		Join("Ida");
		Assert.Single(Values.car.transform.Cast<Transform>(), t => t.name == "interior44(Clone)");
		Scene.Find("bundleExample").GetComponent<NonCachingLoadExample>().AssetName = ""; // no name: the bundle's main asset
		Do("click bundleExample/GameObject.SetActive true", "run 0.2");
		Assert.NotNull(Scene.Find("interior7(Clone)"));
	}

	[Fact]
	public void OpponentSmoothingSliders()
	{
		Join("Gus");
		Opponent();
		Do("set koff 0.25", "set koff2 0.8");
		Assert.Equal(5, Values.car2.GetComponent<MultiPlayerPosControl>().koff);
		Assert.Equal(16, Values.car2.GetComponent<MultiPlayerPosControl>().koff2);
		Assert.Equal("16", Label("koff2Label"));
	}
}

// The rules of the nickname check and the chat that the online jobs rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleOnlineTests : Play
{
	static string Text(string label)
	{
		return Scene.Find(label).GetComponent<UILabel>().text;
	}

	// No answer from the name server: the name counts as free after 6 s (not before); the id is then random,
	// 1000000..1999999, and saved.
	[Fact]
	public void NameAcceptedAfterSixSecondsWithoutServer()
	{
		Do("type inputText Dana", "click HSController.CheckName", "run 5.8");
		Assert.Equal("", Values.PlayerName);
		Assert.Equal(0, Values.menuIndex);
		Do("run 0.4");
		Assert.Equal("Dana", Values.PlayerName);
		Assert.Equal(19, Values.menuIndex);
		Assert.InRange(Values.PlayerID, 1000000, 1999999);
		Assert.Equal(Values.PlayerID, PlayerPrefs.GetInt("PlayerID"));
	}

	// onChatEntered: empty, one-space and two-space input is ignored; other text is shown and sent (kind 5), the input
	// emptied. The full chat keeps 10 lines: each new line beyond drops the oldest.
	[Fact]
	public void ChatIgnoresBlankInputAndKeepsTenLines()
	{
		foreach (string blank in new[] { "", " ", "  " })
			Do("type chatInput " + blank, "click ChatControll.onChatEntered");
		Assert.Empty(PhotonNetwork.sent);
		Assert.Equal("", Text("chatFullText"));
		Do("type chatInput hi", "click ChatControll.onChatEntered");
		object[] sent = Assert.Single(PhotonNetwork.sent);
		Assert.Equal(new object[] { "receiveValueStr", 5, "[99ff00][-]: [ffffff]hi[-]", "" }, sent);
		Assert.Equal("", Scene.Find("chatInput").GetComponent<UIInput>().value);
		Assert.Equal("\n[99ff00][-]: [ffffff]hi[-]", Text("chatFullText"));
		string[] lines = Enumerable.Range(1, 10).Select(i => "line " + i).ToArray();
		foreach (string line in lines)
			Do("remote 5 " + line);
		Assert.Equal(string.Join("\n", lines), Text("chatFullText"));
		Assert.Equal("line 10", Text("chatHidenText"));
	}

	// Joining leaves the player's car as it was: its painted rims (also sent to the opponent), and ResetCog back to the
	// model's centre of gravity.
	[Fact]
	public void JoiningLeavesThePlayersCarAsItWas()
	{
		Do("set CollorPickerWheel 1 1 0", "click MainController.CogEditor", "set COGIcon 180 -90", "click SetCar.COGChanged",
			"click MainController.MultiPlayer", "remote 1 5", "remote 6 3", "remote 7 0?0?1?1", "click SetCar.ResetCog");
		Assert.Equal(new Color(1, 1, 0, 1), Values.car.GetComponent<BrakeLights>().WheelMaterial.color);
		Assert.Contains(PhotonNetwork.sent, m => (int)m[1] == 7 && (string)m[2] == "1?1?0?1");
		Assert.Equal(new Vector3(0, .3f, .1f), Values.car.GetComponent<CarDynamics>().centerOfMass.localPosition);
	}
}

public class RuleServerTests : Play
{
	public RuleServerTests() : base(online: true)
	{
	}

	// CheckName: an empty field -> "Type something..."; a taken name (checked in lower case) -> busy, nothing saved, also
	// after the 6 s fallback.
	[Fact]
	public void NameCheckAnswers()
	{
		Do("click HSController.CheckName");
		Assert.Equal("Type something...", Scene.Find("LabelState").GetComponent<UILabel>().text);
		Do("type inputText Carl", "click HSController.CheckName", "run 0.5");
		PlayerPrefs.DeleteAll();
		Do("restart", "type inputText carl", "click HSController.CheckName", "run 6.5");
		Assert.Equal("it is busy! Enter another nickname.", Scene.Find("LabelState").GetComponent<UILabel>().text);
		Assert.Equal("", Values.PlayerName);
		Assert.False(PlayerPrefs.HasKey("PlayerName"));
		Assert.Equal(0, Values.menuIndex);
	}
}

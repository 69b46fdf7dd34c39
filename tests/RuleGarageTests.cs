// The rules of the garage, the shop, the tuning menus, money and ads that the jobs rest on.
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class RuleGarageTests : Play
{
	static int Shows(int type)
	{
		Appodeal.shows.TryGetValue(type, out int n);
		return n;
	}

	static string Text(string label)
	{
		return Scene.Find(label).GetComponent<UILabel>().text;
	}

	// BuyCar: a price above the money -> the dialog with OkButtonIndex 1; a price equal to it is enough; no free slot ->
	// OkButtonIndex 2. A refused purchase leaves the money and the cars as they were.
	[Fact]
	public void PurchaseRefusedWithoutMoneyOrFreeSlot()
	{
		PlayerPrefs.SetInt("money", 7999);
		Refused(1, "Not enough money!", 7999);
		Assert.Null(Values.cars[1]);
		Values.UpdateMoney(1);
		Do("click MainController.HideMenu2 13", "click SellCars.BuyCar");
		Assert.NotNull(Values.cars[1]);
		Assert.Equal(0, Values.money);
		for (int i = 2; i < 5; i++)
			PlayerPrefs.SetInt("OIndex" + i, 0);
		PlayerPrefs.SetInt("money", 50000);
		Refused(2, "There is no free place in your garage.\nSell a car first.", 50000);
	}

	// After a restart with the saved money, buying the shop's first car is refused with this dialog.
	void Refused(int okButtonIndex, string text, int money)
	{
		Do("restart", "click MainController.CarShop", "click SellCars.BuyCar");
		Assert.Equal(okButtonIndex, Values.OkButtonIndex);
		Assert.Equal(text, Text("ok"));
		Assert.True(Scene.Find("menu13").activeSelf);
		Assert.Equal(money, Values.money);
	}

	// SellCar only while more than one car is owned (CarNumbers): a new player's one car cannot be sold.
	[Fact]
	public void LastCarCannotBeSold()
	{
		GameObject first = Values.car;
		Do("click SetCar.SellCar", "run 0.1");
		Assert.Same(first, Values.cars[0]);
		Assert.True(first);
		Assert.True(PlayerPrefs.HasKey("OIndex0"));
	}

	// Tuning item 27 is shown only when item 16, 17 or 28 (a turbo) is set for the current car's slot.
	[Fact]
	public void TurboItemShownOnlyWithATurbo()
	{
		GameObject item = Scene.Find("27");
		Do("click MenuControl.updateReference");
		Assert.False(item.activeSelf);
		foreach (int n in new[] { 16, 17, 28 })
		{
			PlayerPrefs.SetInt("isSet" + n + "Car0", 1);
			Do("click MenuControl.updateReference");
			Assert.True(item.activeSelf);
			PlayerPrefs.SetInt("isSet" + n + "Car0", 0);
		}
		PlayerPrefs.SetInt("isSet16Car1", 1);
		Do("click MenuControl.updateReference");
		Assert.False(item.activeSelf);
	}

	// The centre-of-gravity icon is kept within x -100..100, y -50..50 only while the editor (menu 22) is open; applying
	// it clamps the same way and gives the centre of mass (0, y / 180, x / 150).
	[Fact]
	public void CogIconClamped()
	{
		Transform icon = Scene.Find("COGIcon").transform;
		Do("set COGIcon -300 70");
		Assert.Equal(new Vector3(-300, 70, 0), icon.localPosition);
		Do("click SetCar.COGChanged");
		Vector3 cog = Values.car.GetComponent<CarDynamics>().centerOfMass.localPosition;
		Assert.Equal(0, cog.x, 4);
		Assert.Equal(50 / 180f, cog.y, 4);
		Assert.Equal(-100 / 150f, cog.z, 4);
	}

	// Free drive: "Time for Ads.." once 80 s of it have passed, the ad 2 s later; the next after 160 s, then 240 s; the
	// pause menu stops game time. Half-second frames: the ad timer only adds up Time.deltaTime.
	[Fact]
	public void TimedAdsAfter80Then160Then240Seconds()
	{
		Do("click MainController.FreeDrive");
		float start = Time.time;
		float[] at = new float[3];
		for (int n = 0; n < 3; n++)
		{
			if (n == 2)
			{
				Do("click MainController.Pause");
				for (int k = 0; k < 200; k++)
					Frame.Step(0.5f);
				Do("click MainController.Back");
			}
			int shown = Shows(1);
			for (int k = 0; Shows(1) == shown && k < 2000; k++)
				Frame.Step(0.5f);
			at[n] = Time.time;
		}
		Assert.Equal("Time for Ads..", Values.StringMessage);
		Assert.InRange(at[0] - start, 81.5f, 83);
		Assert.InRange(at[1] - at[0], 159.5f, 161.5f);
		Assert.InRange(at[2] - at[1], 239.5f, 241.5f);
		Assert.Equal(0, Shows(2));
	}

	// showAds: every third ad is of type 2 in a race against the AI (raceMode -2), of type 1 elsewhere; the count then
	// starts again.
	[Fact]
	public void EveryThirdAdOfTypeTwoInAiRaces()
	{
		Do("click MainController.RaceWithAI 0");
		for (int k = 0; k < 3; k++)
			Do("click AdsControl.showAds");
		Assert.Equal(2, Shows(1));
		Assert.Equal(1, Shows(2));
		Assert.Equal(0, Values.AdsTypeCounter);
		Do("click MainController.MainMenuOpen");
		for (int k = 0; k < 3; k++)
			Do("click AdsControl.showAds");
		Assert.Equal(5, Shows(1));
		Assert.Equal(1, Shows(2));
	}

	// The rewarded-video button: shown in menu 0 or 9 on a new day or with less than 3000, when the video is loaded;
	// hidden elsewhere; it gives 3000 and counts the day.
	[Fact]
	public void RewardedVideoButtonRule()
	{
		Assert.True(Scene.Find("WathAndGetButton").activeSelf);
		Do("click AdsControl.ShowRewardedVideo", "run 0.1");
		Assert.False(Scene.Find("WathAndGetButton").activeSelf);
		Assert.Equal(13000, Values.money);
		Assert.Equal(1, Shows(128));
		PlayerPrefs.SetInt("money", 2999);
		Do("restart");
		GameObject button = Scene.Find("WathAndGetButton");
		Assert.True(button.activeSelf);
		Do("click MainController.FreeDrive");
		Assert.False(button.activeSelf);
		Appodeal.adTypes = 3;
		Do("click MainController.showMenu 9");
		Assert.False(button.activeSelf);
		Appodeal.adTypes = 131;
		Do("run 0.02");
		Assert.True(button.activeSelf);
	}
}

/*
 * Writes a finished race's times to the result labels with two decimals and the top speed as a
 * whole number, and calls the race won or lost. It also reads whether item n is set on the current
 * car.
 */
using UnityEngine;

public class SetText : MonoBehaviour
{
	public UILabel carTimeLabel;
	public UILabel car2TimeLabel;
	public UILabel time0_100Label;
	public UILabel time100_200Label;
	public UILabel time500Label;
	public UILabel maxSpeedLabel;
	public UILabel resultLabel;

	public bool IsSetItem(int n)
	{
		// Item 3 on car 1 reads "isSet3Car1"; a missing key gives 0, so false.
		return PlayerPrefs.GetInt("isSet" + n + "Car" + Values.CurrentCarIndex) == 1;
	}

	// isUpdate is not used. While the opponent is still driving, car2Time is the race clock,
	// equal to carTime, which counts as won.
	public void ShowResult(float carTime, float car2Time, float t0_100, float t500m, float maxSpeed, bool isUpdate, float t100_200)
	{
		carTimeLabel.text = "Your time: " + carTime.ToString("0.00") + " s";
		car2TimeLabel.text = "Opponent: " + car2Time.ToString("0.00") + " s";
		time0_100Label.text = "0-100 km/h: " + t0_100.ToString("0.00") + " s";
		time100_200Label.text = "100-200 km/h: " + t100_200.ToString("0.00") + " s";
		time500Label.text = "500 m: " + t500m.ToString("0.00") + " s";
		maxSpeedLabel.text = "Top speed: " + maxSpeed.ToString("0") + " km/h";
		// A car2Time of 0 wins whatever carTime is.
		if (car2Time == 0 || carTime <= car2Time)
		{
			resultLabel.text = "You won!";
		}
		else
		{
			resultLabel.text = "You lost!";
		}
	}
}

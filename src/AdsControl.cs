/*
 * Runs Appodeal ads and a once-a-day rewarded money button for the MainController on the same
 * GameObject. Start initializes the SDK and reads the last rewarded day from PlayerPrefs. While
 * isShowAds is set, Update counts time spent in menuIndex -1 and shows a timed ad after an
 * on-screen message. It also calls checkForReward, which shows or hides the reward button for
 * menus 0 and 9. showAds picks an ad type using the shared Values.AdsTypeCounter, and
 * ShowRewardedVideo records the day and grants money before showing the rewarded ad.
 */
using UnityEngine;

public class AdsControl : MonoBehaviour {

	private MainController mc;
	private float TimerForAds; 
	public GameObject WathAndGetButton;

	private int lastDay;
	private int currentDay;

	public bool isShowAds;

	/// <summary>
	/// Multiplies the timer threshold and grows after each timed ad, while TimerForAds resets to 0,
	/// so the waits are 80 s, then 160 s, then 240 s.
	/// </summary>
	private int AdsNumberShowed = 1;
	// Use this for initialization
	void Start () {
		mc = GetComponent<MainController> ();

		AppodealAds.Unity.Api.Appodeal.confirm (2);
		lastDay = PlayerPrefs.GetInt("LastDayWathed", 0);
		// Only the day of the month is compared, so day 5 of one month matches day 5 of the next.
		currentDay = System.DateTime.Now.Day;

		const string appKey3 = "YOUR_APPODEAL_APP_KEY";
		const int adTypes3 = 131;
		AppodealAds.Unity.Api.Appodeal.initialize (appKey3, adTypes3);

		if (WathAndGetButton)
			WathAndGetButton.SetActive (false);

		print (System.DateTime.Now.Day);



	}



	public void showAds(){
		
		if (isShowAds) {
			
			Values.AdsTypeCounter += 1;
			
			// On every third call the type depends on raceMode, and the counter restarts; on the
			// other calls type 1 is shown.
			if (Values.AdsTypeCounter >= 3) {
				
				if (Values.raceMode == -2) {
					
					AppodealAds.Unity.Api.Appodeal.show (2);
					
				} else {
					
					AppodealAds.Unity.Api.Appodeal.show (1);
					
				}
				
				Values.AdsTypeCounter = 0;
			} else {
				AppodealAds.Unity.Api.Appodeal.show (1);
			}
			
		}

	}

	public void invokeShowAds(float t){
		Invoke ("showAds", t);
	}


	// Update is called once per frame
	void Update () {
		if (isShowAds) {
			
			if (Values.menuIndex == -1) {
				
				TimerForAds = Time.deltaTime + TimerForAds;
				
				if (TimerForAds > 80 * AdsNumberShowed) {
					Values.StringMessage = "Time for Ads..";
					mc.SetMessage (2, Color.yellow, 40, true, 80);
					invokeShowAds (2);
					AdsNumberShowed += 1;
					TimerForAds = 0;
				}
			}



			checkForReward ();

		}

	}


	private void checkForReward(){

		if (Values.menuIndex == 0 || Values.menuIndex == 9) {

			if (! WathAndGetButton.active) {

				// Offered if no reward was taken today or money is below 3000, but only once type
				// 128 is loaded.
				if (lastDay != currentDay || Values.money < 3000) {

					if (AppodealAds.Unity.Api.Appodeal.isLoaded (128)) {

						WathAndGetButton.SetActive (true);
					}

				}

			}

		} else {

			if (WathAndGetButton.active) {
				WathAndGetButton.SetActive (false);
			}

		}

	}




	public void ShowRewardedVideo(){

		WathAndGetButton.SetActive (false);
		PlayerPrefs.SetInt ("LastDayWathed", currentDay);
		lastDay = currentDay;

		// Money is added before the video is shown, whether or not it is watched to the end.
		Values.UpdateMoney (3000);

		AppodealAds.Unity.Api.Appodeal.show (128);
	}








}

/*
 * Connects the game to a web backend through Unity WWW requests run as coroutines. It posts race
 * scores, fills four leaderboard labels, checks and registers nicknames, keeps the player id,
 * reports the current room, and sends or collects money. Score, name and money requests carry an
 * MD5 hash of their fields followed by secretKey. Nicknames go CheckName, then Check, then
 * OnNameIsEmpty or OnNameIsBusy; accepting a name opens multiplayer and starts AddName, whose id
 * SetPlayerCurrentRoom2 waits for. It also writes per-car values to PlayerPrefs and maps two
 * sliders onto MultiPlayerPosControl fields.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;
using System.Text.RegularExpressions;
using System.Globalization;

public class HSController : MonoBehaviour 
{
	/// <summary>
	/// Its UIInput value holds the typed nickname; filterName rewrites it and CheckName reads it.
	/// </summary>
	public GameObject inputText;
	public GameObject LabelState;
	/// <summary>
	/// OnNameIsEmpty saves this field as typed, while Check only queries a lowercased copy.
	/// </summary>
	public string NameToCheck;
	private string secretKey = "YOUR_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server
	
	/// <summary>
	/// Most URLs get their query appended after '?', but addScoreURL gets "name=" directly, so it
	/// must already end with '?' or '&amp;'.
	/// </summary>
	public string addScoreURL = string.Empty; 
	public string highscoreURL = string.Empty; 
	public string getNameURL = string.Empty; 
	public string setNameURL = string.Empty;
	/// <summary>
	/// One endpoint whose Index parameter picks the action: 2 stores the room, 3 sends money, 4
	/// collects money.
	/// </summary>
	public string PlayerDataControlURL = string.Empty;
	public string CheckCarIdURL = string.Empty;
	
	private MainController mainController;
	
	private void Start()
	{
		mainController = GetComponent<MainController>();
		
		// Restores the id from an earlier session; with no saved key the current Values.PlayerID
		// stays.
		Values.PlayerID = PlayerPrefs.GetInt("PlayerID", Values.PlayerID);
	}
	
	/// <summary>
	/// Slots 0 and 1 take names and scores of list 0; slots 2 and 3 take those of list 1.
	/// </summary>
	public GameObject[] leaderboards;
	
	//gets called when we hit post on lock state of the game
	public IEnumerator PostScores(string name, float time100, float time200, float time500, float maxSpeed, int won, int lost, int RaceCount)
	{
		//the server reads the times with a dot, whatever the device's locale
		CultureInfo c = CultureInfo.InvariantCulture;
		// The hash covers the name, three times and max speed but not won, lost or RaceCount; hash
		// and URL use the same invariant strings, so both sides see identical text.
		string hash = Values.Md5Sum(name+time100.ToString(c)+time200.ToString(c)+time500.ToString(c)+maxSpeed.ToString(c)+secretKey);
		
		string post_url = addScoreURL + "name=" + WWW.EscapeURL(name) + "&time100=" + time100.ToString(c) + "&time200=" + time200.ToString(c) + "&time500=" + time500.ToString(c) + "&maxSpeed=" + maxSpeed.ToString(c) + "&won=" + won + "&lost=" + lost + "&RaceCount=" + RaceCount + "&hash=" + hash;
	
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		// The response is not read; a failed post goes unnoticed.
		yield return hs_post; // Wait until the download is done
	}
	
	public void PostBestScores()
	{
		if(!string.IsNullOrEmpty(Values.PlayerName))
			StartCoroutine(PostScores(Values.PlayerName, Values.toPostTime100, Values.toPostTime200, Values.toPostTime500, Values.toPostMaxSpeed, Values.OnlineRaceWin, Values.OnlineRaceLose, Values.OnlineRaceCount));
	}
	
	public string str_0_100;
	public string str_0_200;
	
	/// <summary>
	/// Newline-separated columns built by sepertaeResult and read by the ShowTop methods.
	/// </summary>
	private string strName;
	private string strScore;
	
	public void ShowLeaderboards()
	{
		// Only list 1 is requested here; its completion starts list 0, so the two requests run one
		// after the other.
		StartCoroutine(GetScores(1));
	}
	
	//the index is an index to get 100m or 200m leaderboards.
	IEnumerator GetScores(int i)
	{
		string highscoreURL2 = highscoreURL + "?index=" + i;
		
		WWW hs_get = new WWW(highscoreURL2);
		yield return hs_get;
		
		// On error nothing is shown, and after a failed list 1 list 0 is never requested.
		if(hs_get.error != null)
		{
		}
		else
		{
			//Seperation of String
			if(i == 0)
			{
				str_0_100 = hs_get.text;
				sepertaeResult(str_0_100);
				ShowTop0_100();
			}
			else if(i == 1)
			{
				str_0_200 = hs_get.text;
				sepertaeResult(str_0_200);
				ShowTop0_200();
				StartCoroutine(GetScores(0));
			}
			
			//clear them
			str_0_100 = null;
			str_0_200 = null;
			
			hs_get = null;
			strName = null;
			strScore = null;
		}
	}
	
	//to Check
	IEnumerator Check(string NameToCheck)
	{
		// The parameter shadows the field, so only this query copy is lowercased.
		NameToCheck  = NameToCheck.ToLower();
		
		string getNameURL2 = getNameURL;
		getNameURL2 = getNameURL2 + "?name=" + WWW.EscapeURL(NameToCheck);
		
		WWW hs_get = new WWW(getNameURL2);
		
		// If no reply arrives within six seconds, NoService accepts the name without the server.
		Invoke("NoService", 6);
		
		yield return hs_get; //Waiting for a web respond
		
		// A failed request does nothing here, so the pending timer later accepts the name.
		if(hs_get.error != null)
		{
		}
		else if(IsInvoking("NoService"))
		{
			CancelInvoke("NoService");
			
			// An empty body means no player holds this name.
			if(hs_get.text == string.Empty)
			{
				OnNameIsEmpty();
			}
			else
			{
				OnNameIsBusy();
			}
		}
	}
	
	private void NoService()
	{
		OnNameIsEmpty();
	}
	
	public void CheckInterier2(int i, GameObject car)
	{
		CheckInterier(i, car);
	}
	
	
	private void CheckInterier(int CarIndex, GameObject CarInput)
	{
		// Five slash-separated fields decoded by DecodInteriorData; cars 4 and 26 use their own
		// strings.
		string precing = "1/195/1/115/3";
		
		if(CarIndex == 4)
		{
			precing = "1/-7/1/-63/3";
		}
		
		if(CarIndex == 26)
		{
			precing = "-1/195/1/115/3";
		}
		
		
		DecodInteriorData(precing, CarIndex);
	
		// Raised only after all five values are in PlayerPrefs.
		CarInput.GetComponent<MultiPlayerPosControl>().isReadyInterior = true;
	}
	
	private void DecodInteriorData(string ToSeperate,int idCar)
	{
		// Fields 0 to 4 go to the keys below, suffixed with the car index; car 4 writes, for
		// example, TachoOffset4 = -7 and SpeedoOffset4 = -63. Extra fields are only printed.
		string[] seperated = ToSeperate.Split("/"[0]);
		for(int ia=0;ia<seperated.Length;ia++)
        {
			print(seperated[ia]);
			
			if(ia == 0)
			{
				float inputFloat = float.Parse(seperated[ia]);
				PlayerPrefs.SetFloat("TachoKoff" + idCar, inputFloat);
			}
			else if(ia == 1)
			{
				float inputFloat = float.Parse(seperated[ia]);
				PlayerPrefs.SetFloat("TachoOffset" + idCar, inputFloat);
			}
			else if(ia == 2)
			{
				float inputFloat = float.Parse(seperated[ia]);
				PlayerPrefs.SetFloat("SpeedoKoff" + idCar, inputFloat);
			}
			else if(ia == 3)
			{
				float inputFloat = float.Parse(seperated[ia]);
				PlayerPrefs.SetFloat("SpeedoOffset" + idCar, inputFloat);
			}
			else if(ia == 4)
			{
				float inputFloat = float.Parse(seperated[ia]);
				PlayerPrefs.SetFloat("wheelData" + idCar, inputFloat);
			}
        }
	}
	
	//name shoud be this name anyway becouse its checked before
	IEnumerator AddName(string NameToAdd)
	{
		string setNameURL2 = setNameURL;
		
		string hash = Values.Md5Sum(NameToAdd+secretKey);
		setNameURL2 = setNameURL + "?name=" + WWW.EscapeURL(NameToAdd) + "&hash=" + hash;
		
		WWW hs_get = new WWW(setNameURL2);
		yield return hs_get;
		
		// On a network error a random id from 1000000 to 1999999 is made (the int upper bound of
		// Random.Range is exclusive) and saved like a server id.
		if(hs_get.error != null)
		{
			Values.PlayerID = UnityEngine.Random.Range (1000000, 2000000);
			print("id: " + Values.PlayerID);
			PlayerPrefs.SetInt("PlayerID", Values.PlayerID);
		}
		else
		{
			if(hs_get.text != string.Empty)
			{
				// The body must be a bare integer, or int.Parse throws.
				Values.PlayerID = int.Parse(hs_get.text);
				print("id: " + Values.PlayerID);
				PlayerPrefs.SetInt("PlayerID", Values.PlayerID);
			}
			else
			{
				//something ridiculus happend
				print("can't get id");
			}
		}
		
	}
	
	public void SetPlayerCurrentRoom(string roomName)
	{
		StartCoroutine(SetPlayerCurrentRoom2(roomName));
	}
	
	//send player current room to server room
	IEnumerator SetPlayerCurrentRoom2(string roomName)
	{
		//on a first join the id is still on its way from AddName
		while(Values.PlayerID == 0)
		{
			yield return null;
		}
		string setNameURL2 = string.Empty;
		// Sent without a hash; the loop above guarantees a non-zero id.
		setNameURL2 = PlayerDataControlURL + "?id=" + WWW.EscapeURL(Values.PlayerID.ToString()) + "&PlayerCurrentRoom=" + WWW.EscapeURL(roomName) + "&Index=2";
		
		WWW hs_get = new WWW(setNameURL2);
		print(setNameURL2);
		yield return hs_get;
		
		if(hs_get.error != null)
		{
			print(hs_get.error);	
		}
	}
	
	public void SendMoneyToFriend(int idToSend ,int MoneyToSend)
	{
		print("we should sent to " + idToSend + "  " + MoneyToSend);
		StartCoroutine(SendMoneyToFriend2(idToSend,MoneyToSend));
	}
	
	IEnumerator SendMoneyToFriend2(int idToSend ,int MoneyToSend)
	{
		string setNameURL2 = string.Empty;
		
		// The hash covers only the recipient id and key, not the amount.
		string hash = Values.Md5Sum(idToSend+secretKey);
		
		setNameURL2 = PlayerDataControlURL + "?id=" + WWW.EscapeURL(idToSend.ToString()) + "&money=" + WWW.EscapeURL(MoneyToSend.ToString()) + "&Index=3&hash=" + hash;
		
		WWW hs_get = new WWW(setNameURL2);
		print(setNameURL2);
		yield return hs_get;
		
		if(hs_get.error != null)
		{
			print(hs_get.error);
		}
		else
		{
			// Local money drops only when the request finished without error; the body is not
			// checked.
			Values.UpdateMoney(-MoneyToSend);
		}
	}
	
	public void CheckMoneyToRecieve()
	{
		print("we will check money to receive ");
		StartCoroutine(CheckMoneyToRecieve2());
	}
	
	IEnumerator CheckMoneyToRecieve2()
	{
		string setNameURL2 = string.Empty;
		
		string hash = Values.Md5Sum(Values.PlayerID+secretKey);
		
		setNameURL2 = PlayerDataControlURL + "?id=" + WWW.EscapeURL(Values.PlayerID.ToString()) + "&Index=4&hash=" + hash;
		
		WWW hs_get = new WWW(setNameURL2);
		print(setNameURL2);
		
		yield return hs_get;
		
		if(hs_get.error != null)
		{
			print(hs_get.error);
		}
		else
		{
			int money = 0;
			//see if theres money
			if(int.TryParse(hs_get.text, out money))
			{
				//means theres money
				Values.UpdateMoney(money);
			}
		}
	}
	
	public void filterName()
	{
		NameToCheck = inputText.GetComponent<UIInput>().value;
		//filter bad username
		
		NameToCheck = System.Text.RegularExpressions.Regex.Replace(NameToCheck, "[^a-zA-Z0-9 !*@$&#+-]", string.Empty);

		NameToCheck = NameToCheck.Trim();
		
		inputText.GetComponent<UIInput>().value = NameToCheck;
	}
	
	//Checking if name is good
	public void CheckName()
	{	
		// Reads the raw value; filterName is not applied here.
		NameToCheck = inputText.GetComponent<UIInput>().value;

		if(NameToCheck != string.Empty)
		{
			LabelState.GetComponent<UILabel>().text = "Checking the nickname...";
			
			StartCoroutine(Check(NameToCheck));
		}
		else
		{
			LabelState.GetComponent<UILabel>().text = "Type something...";
		}
	}
	
	public void OnNameIsEmpty()
	{
		Values.PlayerName = NameToCheck;
		
		// The name is stored locally before AddName has returned an id.
		PlayerPrefs.SetInt("newDataBase", 1);
		PlayerPrefs.SetString("PlayerName", Values.PlayerName);
		
		//after this we can go to transale to multiplayer
		mainController.MultiPlayer();
		
		
		//get id for MultiPlayer
		StartCoroutine(AddName(Values.PlayerName));
	}
	
	public void OnNameIsBusy()
	{
		LabelState.GetComponent<UILabel>().text = "it is busy! Enter another nickname.";
	}
	
	//Saving And Showing Leaderboars
	//100
	public void ShowTop0_100()
	{
		leaderboards [0].GetComponent<UILabel>().text = strName;
		
		leaderboards [1].GetComponent<UILabel>().text = strScore;
	}
	
	//200
	public void ShowTop0_200()
	{	
		leaderboards [2].GetComponent<UILabel>().text = strName;
		
		leaderboards [3].GetComponent<UILabel>().text = strScore;
	}

	private void sepertaeResult(string ToSeperate)
	{
		strName = string.Empty;
		strScore = string.Empty;
		
		// E.g. "ann?12.5?bob?13" gives strName "ann\nbob\n" and strScore "12.50s\n13.00s": even
		// fields are names, odd fields are times.
		string[] seperated = ToSeperate.Split("?"[0]);
		
		string endLineChar = "\n";
		
		for(int i=0;i<seperated.Length;i++)
        {
			// Only the last field drops its newline, so a trailing name line keeps one.
			if(i == seperated.Length - 1)
			{
				endLineChar = string.Empty;
			}
			
			if(i%2 == 0)
			{
				strName = strName + seperated[i] + endLineChar;
			}
			else
			{
				float tempFloat;
				// Times arrive with a dot; an odd field that is not a number throws here.
				tempFloat = float.Parse(seperated[i], CultureInfo.InvariantCulture);
				
				strScore = strScore + tempFloat.ToString("F") + "s" +endLineChar;
			}
        }
	}
	
	public GameObject[] koffs;
	
	public void tempKoff()
	{
		// The slider value (0 to 1) is scaled by 20, so 0.25 gives 5.
		Values.car2.GetComponent<MultiPlayerPosControl>().koff = koffs[0].GetComponent<UISlider>().value * 20;
		
		koffs[1].GetComponent<UILabel>().text = Values.car2.GetComponent<MultiPlayerPosControl>().koff.ToString();
	}

	
	public void tempKoff2()
	{
		Values.car2.GetComponent<MultiPlayerPosControl>().koff2 = koffs[2].GetComponent<UISlider>().value * 20;
		
		koffs[3].GetComponent<UILabel>().text = Values.car2.GetComponent<MultiPlayerPosControl>().koff2.ToString();
	}
}

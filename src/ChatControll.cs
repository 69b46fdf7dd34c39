/*
 * Keeps a chat panel in two views: a collapsed one showing only the latest message, and a full one
 * showing a log kept to about ten lines. Local input is wrapped in NGUI color tags with the player
 * name, added to both views, cleared, and sent through the MultiPlayer component on this
 * GameObject. Received strings are added unchanged and are not resent.
 */
using UnityEngine;

public class ChatControll : MonoBehaviour {

	public GameObject chatHidden;	
	public UILabel chatHidenText;
	public string FullChatStrings;
	public string HidenChatString;

	public GameObject chatFull;	
	public UILabel chatFullText;
	public string enteredString;

	public UIInput inputUI;

	private MultiPlayer multiPlayer;

	public GameObject FinishMenuPartToHide1;
	public GameObject FinishMenuPartToHide2;
	
	private string white = "[ffffff]";
	private string green = "[99ff00]";
	private string end_color = "[-]";
	private string red = "[ff0000]";
	private string orange = "[F4FA58]";

	
	void Start () 
	{
		multiPlayer = gameObject.GetComponent<MultiPlayer>();	
	}
	
	public void Reset ()
	{		
	
	}


	public void ShowChatFull () 
	{     
		chatHidden.SetActive( false);
		chatFull.SetActive( true);

		// Menu indices 11 and 20 also hide two finish-menu objects while the full chat is open,
		// and ShowPartiallyChat shows them again.
		if(Values.menuIndex == 11 || Values.menuIndex == 20) // if weekly league or finish menu
		{
			FinishMenuPartToHide1.SetActive( false);
			FinishMenuPartToHide2.SetActive( false);
		}
	}

	public void HideAllChat () 
	{
		chatHidden.SetActive( false);
		chatFull.SetActive( false);
	}

	public void ShowPartiallyChat () 
	{     
		chatHidden.SetActive( true);
		chatFull.SetActive( false);
	
		if(Values.menuIndex == 11 || Values.menuIndex == 20) // if weekly league or finish menu
		{
			FinishMenuPartToHide1.SetActive( true);
			FinishMenuPartToHide2.SetActive( true);
		}
	}

	public void onChatEntered()
	{
		// Text that is empty, or is exactly one or two spaces, is ignored.
		if(inputUI.text != string.Empty && inputUI.text != " " && inputUI.text != "  ")
		{		
			checkLength();
						
			enteredString = green + Values.PlayerName + end_color + ": " + white + inputUI.value + end_color;
			HidenChatString = enteredString;
			chatHidenText.text = HidenChatString;
			
			FullChatStrings = FullChatStrings + "\n" + enteredString;
			chatFullText.text = FullChatStrings;			
			
			inputUI.text = string.Empty;
			
			// send to all
			         
			multiPlayer.sendValueStr( 5, enteredString, Values.PlayerName);
		}
	}

	void checkLength()
	{
		// A log with n newlines splits into n+1 parts. Starting empty, nine appends give a leading
		// newline plus m1 to m9, which is ten parts, so the next call cuts through the first
		// newline. One line is dropped per call, before the new one is added.
		int count = chatFullText.text.Split( '\n').Length  ;
		if(count > 9) // 10 lines of text are max then delete the first line
		{
			int index = chatFullText.text.IndexOf ('\n');
            FullChatStrings = chatFullText.text.Substring(index + 1);	
		}
	}
		

	public void onChatMessageReceived(string input)
	{	
		checkLength();
			
		// The received text already carries the sender's color tags and name.
		enteredString = input;
		HidenChatString = enteredString;
		chatHidenText.text = HidenChatString;
		
		FullChatStrings = FullChatStrings + "\n" + enteredString;
		chatFullText.text = FullChatStrings;		
	}
	
	void Update () 
	{
	
	}
}

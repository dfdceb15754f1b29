/*
 * Runs a lobby scratch-card screen. It turns server progress data into a per-day list for the
 * progress panel, asks the server for a card when the scratch view is requested, and shows the
 * card that comes back. SwitchCanvas is the hub: both panels route their events into it. It
 * toggles the canvases, sends "getScratchCard" and starts a 60-second timeout coroutine, which
 * ScratchCardGet stops when the socket reply arrives. The card count in mHowManyCardHave is shared
 * by the progress, scratch and close paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScratchCardManager : MenuButtonBase
{
	/*
		a	10
		b	11
		c	12
		
		
		d	13
		e	14
		f	15
	*/
	
	// Scratch Card UI
	[SerializeField]
	private dfPanel mProgressCanvas;
	[SerializeField]
	private ProgressLogic mProgress;
	[SerializeField]
	private dfPanel mScratchcanvas;
	[SerializeField]
	private ScratchLogic mScratch;
	[SerializeField]
	private dfSprite mPrintingSprite;
	[SerializeField]
	private MiddlePanel mMiddlePanelScript;

	private dfPanel mBubble;
	
	// Get Server Data
	private object[] mProgressData = new object[0];
	/// <summary>
	/// One entry per day, capped at 30. Each entry is {bonus flag, award, state}, where state is -1
	/// for past days, 1 for today and 0 for later days.
	/// </summary>
	private List<string[]> mProgressDataList = new List<string[]>();
	private string mToday = string.Empty;
	/// <summary>
	/// Kept as a string. It is set from server data or RefreshCardNum, passed to both panels, and
	/// copied to the tip object on close.
	/// </summary>
	private string mHowManyCardHave = string.Empty;
	
	private string mCommonMsg = string.Empty;

	//Back to Lobby check
	private string mNowCanvas = string.Empty;

	//close to lobby event
	public event Action<bool> EnableButtonEventHandler;

	protected override void Awake() 
	{
		base.Awake();
		
		// These subscriptions are mirrored in OnDestroy. There, BaseCamp.Instance is checked for
		// null before unsubscribing.
		mProgress.OnSwitchUI += SwitchCanvas;
		mProgress.OnDirectPlay += DirectPlayGame;
		mScratch.OnSwitchUI += SwitchCanvas;
		mScratch.OnGetMore += SwitchCanvas;
		
		BaseCamp.Instance.Socket_OnGetScratchCard += ScratchCardGet;

		// Looked up by name. It is hidden while this screen is shown and made visible again on
		// close.
		mBubble = GameObject.Find("BubbleFactory").GetComponent<dfPanel>();
		
		//When Scratch Manager Open, read the last play ticket num from cache
		GetPlayNowTicketNum() ;
	}

	private void OnDestroy()
	{
		mProgress.OnSwitchUI -= SwitchCanvas;
		mProgress.OnDirectPlay -= DirectPlayGame;
		mScratch.OnSwitchUI -= SwitchCanvas;
		mScratch.OnGetMore -= SwitchCanvas;
		
		if (BaseCamp.Instance != null)
		{
			BaseCamp.Instance.Socket_OnGetScratchCard -= ScratchCardGet;
		}
	}
	
	public override void AndroidEscapeBack()
	{
		base.AndroidEscapeBack();
		
		SwitchCanvas ("close");
	}

	private void InitVar(object[] _data)
	{
		/*{
		    "code":  "200",
		    "status":    "success",
		    "data":   [{
		        "scratchCardStatus":    "50800000800000000000000000",
		        "bonus":    [200, 200, 300, 300, 300],
		        "todayCardStatus":  4,
		        "totalCardStatus":  2,
		        "commonMsg":    "博奕產品不適合未成年人，\n若有博彩行為\n        ，\n<br>  ,\n<br><br>  請立即離開本網站。",
		        "scratchPayout":    "20000"
		    }]
		}*/
		
		//data[0] - hex
		//data[1] - Integer[]
		//data[2] - today progress
		//data[3] - scratchPayout
		//data[4] - quantity
		//data[5] - common
		string hexString = _data[0] as string;
		// Each hex character expands to four days. In the sample "50800…", '5' becomes 0101, so
		// days 2 and 4 take bonuses 200 and 200.
		char[] hexString_split = hexString.ToCharArray();
		string[] Bonus = mProgressData[1] as string[];
		
		string scratchPayout = mProgressData[3] as string;
		mToday = mProgressData[2] as string;
		mHowManyCardHave = mProgressData[4] as string;
		mCommonMsg = mProgressData[5] as string;
		
		mProgressDataList = new List<string[]>();
		
		// Advances only on a 1 bit, so Bonus needs at least as many entries as there are set bits
		// among the first 30 days.
		int bonusIndex = 0; //the third number to parse the Bonus
		//change hex string to binary progress and init Progress Panel
		for (int i = 0; i < hexString_split.Length; i++)
		{
			char[] dayBits = ConvertToProgressArray(hexString_split[i].ToString());
		
			for (int j = 0; j < dayBits.Length; j++)
			{
				string[] dayData = new string[0];
				if (dayBits[j].ToString() == "1")
				{
					//dayData[0] = dist          1 OR 0 bonus
					//dayData[1] = award
					//dayData[2] = state         1 for today, 0 for other, -1 for previous
					dayData = new string[3] { "1", Bonus[bonusIndex].ToString(), "0" };
					bonusIndex += 1;
				}
				else
				{
					dayData = new string[3] { "0", "0", "0" };
				}
				
				// 26 hex characters yield 104 bits, but only the first 30 are kept. The break
				// leaves only the inner loop; later outer passes add nothing.
				if (mProgressDataList.Count < 30)
				{
					mProgressDataList.Add(dayData);
				}
				else
				{
					break;
				}
			}
		}
		
		//set type of clild
		for (int k = 0; k < mProgressDataList.Count; k++)
		{
			// With mToday "4", indices 0–2 become -1, index 3 becomes 1, and the rest stay 0.
			// int.Parse throws if mToday is not an integer.
			if (k < int.Parse(mToday) - 1)
			{
				//has passed -1
				mProgressDataList[k][2] = "-1";
			}
			else if (k == int.Parse(mToday) - 1)
			{
				//today 1
				mProgressDataList[k][2] = "1";
			}
		}
		
		mProgress.InitData(mProgressDataList, mToday, scratchPayout, mHowManyCardHave, mCommonMsg);
	}

	//change hex into two binary array
	public char[] ConvertToProgressArray(string str)
	{
		// Parses one hex digit, then left-pads its binary form to four bits: '2' gives "10", which
		// becomes "0010", and '0' gives "0000".
		int ivalue = Convert.ToInt16(str, 16);
		string binary = Convert.ToString(ivalue, 2);

		if (binary.Length < 4)
		{
			switch (binary.Length)
			{
				case 1:
					binary = "000" + binary;
					break;
				case 2:
					binary = "00" + binary;
					break;
				case 3:
					binary = "0" + binary;
					break;
			}
		}
		
		return binary.ToCharArray();
	}
	
	private void ScratchCardGet(int arg1, object[] arg2)
	{
		//stop coroutine and init scratch card's Data
		StopCoroutine( "checkingSeverSend" );

		mPrintingSprite.IsVisible = false;
		mPrintingSprite.GetComponentInChildren<LoadingScript>().stopAni();
		
		//open sratchCard
		mScratchcanvas.IsVisible = true;
		mProgressCanvas.IsVisible = false;
		mNowCanvas = "scratch";
		
		// arg2[0] holds the awards array and arg2[1] is passed along as a string. The card panel
		// opens only here, not when the card is requested.
		string[] awardsList = arg2[0] as string[];
		
		mScratch.ScratchDataInit(awardsList, arg2[1].ToString(), mHowManyCardHave, mCommonMsg);
	}

	private void SwitchCanvas(string _targetSwitch)
	{
		// If the whole screen was hidden, it is reshown and the bubble panel is hidden first.
		if (!gameObject.GetComponent<dfControl>().IsVisible)
		{
			mBubble.IsVisible = false;
			gameObject.GetComponent<dfControl>().IsVisible = true;
		}
		
		switch (_targetSwitch)
		{
			case "progress" :
				mProgressCanvas.IsVisible = true;
				mScratchcanvas.IsVisible = false;
				mNowCanvas = "progress";
			break;

			// Only shows the loading sprite and sends the request. The canvas switch waits for
			// ScratchCardGet, or for the timeout.
			case "scratch" :
				mPrintingSprite.IsVisible = true; 
				mPrintingSprite.GetComponentInChildren<LoadingScript>().startAni();
			
				BaseCamp.Instance.Send( "getScratchCard", new string [0] );
				StartCoroutine( "checkingSeverSend" );

				mNowCanvas = "scratch";
			break;
			
			// Opens the scratch canvas with fixed local values and no server round trip.
			case "test" :
				mPrintingSprite.IsVisible = true; 
				mPrintingSprite.GetComponentInChildren<LoadingScript>().startAni();
				mPrintingSprite.IsVisible = false;
				mPrintingSprite.GetComponentInChildren<LoadingScript>().stopAni();

				//open sratchCard
				mScratchcanvas.IsVisible = true;
				mProgressCanvas.IsVisible = false;
				mNowCanvas = "scratch";
				
				string[] awardsList = new string[6] { "1000", "200", "200", "300", "500", "200" };
				
				mScratch.ScratchDataInit( awardsList, "123456", "5", "llll" );
				
			break;
			
			case "close" :
				mBubble.IsVisible = true;
				StopCoroutine( "checkingSeverSend" );
				gameObject.GetComponent<dfControl>().IsVisible = false;
				GameObject.Find("ScratchCardTip").GetComponent<ScratchTipScript>().ScratchCardNum = mHowManyCardHave;
				
				// Raises the event with true after hiding this screen.
				EnableButtonEventHandler(true);
			break;
		}
	}
	
	IEnumerator checkingSeverSend()
	{
		// If no card arrives within 60 seconds, the screen closes and a dialog offers a retry,
		// which calls SwitchCanvas("scratch") again.
		yield return new WaitForSeconds( 60.0f );
		
		mPrintingSprite.GetComponentInChildren<LoadingScript>().stopAni();
		mPrintingSprite.IsVisible = false;
		
		SwitchCanvas("close");
		MenuButtonManager.Instance.OpenDialogGUI( CommandDialogManager.DialogType.OneBtn, "Error", "Please Try Again!", () => SwitchCanvas("scratch"), null, "Scratch", string.Empty );
	}
	
	private void DirectPlayGame()
	{
		// Passes BackScratchCard as the callback that makes this screen visible again.
		mMiddlePanelScript.DirectPlay(mLastCardNum, BackScratchCard);
	}
	
	private void BackScratchCard()
	{
		gameObject.GetComponent<dfControl>().IsVisible = true;
	}
	int mLastCardNum;
	private void GetPlayNowTicketNum()
	{
		int _temp = BaseCamp.Instance.GameChips;
		//load play status
		mLastCardNum = PlayerPrefs.HasKey("lastPlayTicketNum") ? PlayerPrefs.GetInt("lastPlayTicketNum") : 1;
	}

	public void BigBannerOpen()
	{
		// Cached data is reused. Otherwise a "scratchCardStatus" request is sent and LobbyMain's
		// ScratchCardPop flag is cleared.
		if (mProgressData.Length>0)
		{
			InitVar(mProgressData);
		}
		else
		{
			DialogManager.Instance.SimpleMessage ("Connecting...", "OK");
			GameObject.Find ( "LobbyMain" ).GetComponent<LobbyMain>().ScratchCardPop = false;
			BaseCamp.Instance.Send( "scratchCardStatus", new string [0] );
		}
	}
	//Getter Setter
	public object[] ProgressData
	{
		set{
			mProgressData = new object[0];
			mProgressData = value;
			// Replaces the cache and rebuilds the progress panel at once.
			InitVar(mProgressData);
		}
	}
	
	public string RefreshCardNum
	{
		set{
			// Only stores the count. Panels see it on the next InitVar or ScratchCardGet, and the
			// tip sees it on close.
			mHowManyCardHave = value;
		}
	}
	
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Game commands. Server -> client "<key> <json array>", every scalar inside as a string; client -> server by BaseCamp.Send.
// prize: EarlyFive, TopLine, MiddleLine, BottomLine, FourCorner, FullHouse; every list of six follows this order.
// pos: index of a player in gInit's player list. player: [id, nick, photoURL, level, chips, tickets, [six claim states "1" won / "0"]]
// ticket: 27 cells, 3 rows of 9 columns row by row, "0" an empty cell (15 numbers).
// gReady                                   server: the table is set (BaseCamp answers gReady ["1"], also after mRC_ok)
// gInit [[player, ...], selfPos, [players, tickets, ticketCost, fullHousePrize, fourCornersPrize, earlyFivePrize, eachLinePrize], [ticket, ...], ballSeconds, [balls drawn so far, in draw order], [six winners' pos or "-1"]]
// gDrawBall [ball]
// gLottery [ticket, prize]                 client: claims a prize on its ticket (index in gInit's tickets)
// gLottery [result, ticket, prize]         server, to the claimer: "1" valid (gLotteryState follows), "0" not valid
// gLotteryState [winnerPos, prize, [winner's six claim states]]   server, to every player
// gBrocastMsg [message] or [message, pos]
// gFinish                                  client: leaves the round
// gFinish [selfPos, [chips after paying the tickets, chips now, tickets' cost], [six winners' pos or "-1"]]
public class GameMain : MonoBehaviour {

	public dfPanel GamePanel;
	public GameIntroManager GameIntroManager;
	public PlayerInfoManager PlayerInfoManager;
	public GameStateManager GameStateManager;
	public ClaimManager ClaimManager;
	public AnimationManager AnimationManager;
	public BroadCastManager BroadCastManager;
	public ResultManager ResultManager;

	public dfPanel TicketPanel;
	public GameObject TicketNumPrefab;
	public dfButton TicketSwitchButton;
	public dfLabel TicketIndexLabel;

	/// <summary>
	/// Index i names the same prize in both arrays and in every server list of six.
	/// </summary>
	private static readonly string[] CLAIM_LIST = { "EarlyFive", "TopLine", "MiddleLine", "BottomLine", "FourCorner", "FullHouse" };
	private static readonly string[] CLAIM_NAME = { "Early Five", "Top Line", "Middle Line", "Bottom Line", "Four Corners", "Full House" };
	/// <summary>
	/// 3 rows of 9 columns.
	/// </summary>
	private const int TICKET_SIZE = 27;
	private const float RESULT_DELAY = 3f;

	private BaseCamp mBaseCamp;
	/// <summary>
	/// Kept as a string so it compares directly with the pos strings the server sends.
	/// </summary>
	private string mSelfPos = "0";
	private int mNowTicket;
	private bool mGamePlaying;
	private bool mClaimGetting;
	private bool mFinishShow;
	private object[] mFinishData;

	private Color32 mSelfColor = new Color32(254, 254, 0, 255);
	private Color32 mOtherColor = new Color32(255, 255, 255, 255);

	private List<object[]> mPlayerList = new List<object[]>();
	private List<string> mDrawedBallList = new List<string>();
	private List<string[]> mTicketList = new List<string[]>();
	private List<bool[]> mTicketMarkList = new List<bool[]>();
	private List<TicketNumberCheck> mTicketNumList = new List<TicketNumberCheck>();
	private List<Texture2D> mPlayerImage = new List<Texture2D>();
	private List<string> mPlayerDefaultImage = new List<string>();
	private Dictionary<string, bool> mStateDictionary = new Dictionary<string, bool>();

	/// <summary>
	/// The grid is built once here. vVarReset does not touch mTicketNumList, so the cells outlive
	/// rounds.
	/// </summary>
	private void Awake()
	{
		vVarReset();

		vInitCanvas();

		vRegisterSocketEvent();
	}

	private void OnDestroy()
	{
		vRemoveSocketEvent();

		TicketSwitchButton.Click -= vOnTicketSwitch;

		vVarReset();
	}

	private void vVarReset()
	{
		if ( mPlayerList.Count > 0 ) { mPlayerList.Clear(); }
		if ( mDrawedBallList.Count > 0 ) { mDrawedBallList.Clear(); }
		if ( mTicketList.Count > 0 ) { mTicketList.Clear(); }
		if ( mTicketMarkList.Count > 0 ) { mTicketMarkList.Clear(); }
		if ( mPlayerImage.Count > 0 ) { mPlayerImage.Clear(); }
		if ( mPlayerDefaultImage.Count > 0 ) { mPlayerDefaultImage.Clear(); }
		if ( mStateDictionary.Count > 0 ) { mStateDictionary.Clear(); }

		mNowTicket = 0;
		mGamePlaying = false;
		mClaimGetting = false;
		mFinishShow = false;
		mFinishData = null;
	}

	private void vInitCanvas()
	{
		GamePanel.IsVisible = false;
		ResultManager.ResultPanel.IsVisible = false;
		TicketSwitchButton.IsVisible = false;
		TicketSwitchButton.Click += vOnTicketSwitch;

		for ( int i = 0; i < TICKET_SIZE; i++ )
		{
			dfControl _control = TicketPanel.AddPrefab( TicketNumPrefab );
			_control.name = "TicketBlank_" + i;
			// Cell i sits at column i % 9 and row i / 9 with a 2-pixel gap. For example, cell 20
			// is column 2, row 2.
			_control.RelativePosition = new Vector3( ( i % 9 ) * ( _control.Size.x + 2 ), ( i / 9 ) * ( _control.Size.y + 2 ), 0 );
			_control.Click += vOnTicketNumClick;

			TicketNumberCheck _ticketNum = _control.GetComponent<TicketNumberCheck>();
			_ticketNum.NumberCubeIndex = i;
			_ticketNum.Background = _ticketNum.NumberLabel.BackgroundSprite;
			mTicketNumList.Add( _ticketNum );
		}
	}

	private void vRegisterSocketEvent()
	{
		mBaseCamp = BaseCamp.Instance;
		mBaseCamp.Socket_OnGReady += vSocket_OnGReady;
		mBaseCamp.Socket_OnInit += vSocket_OnInit;
		mBaseCamp.Socket_OnDrawBall += vSocket_OnDrawBall;
		mBaseCamp.Socket_OnLottery += vSocket_OnLottery;
		mBaseCamp.Socket_OnLotteryState += vSocket_OnLotteryState;
		mBaseCamp.Socket_OnBrocastMsg += vSocket_OnBrocastMsg;
		mBaseCamp.Socket_OnFinish += vSocket_OnFinish;
	}

	private void vRemoveSocketEvent()
	{
		// Makes a second call harmless, e.g. ReturnToLobby followed by OnDestroy.
		if ( mBaseCamp == null ) { return; }

		mBaseCamp.Socket_OnGReady -= vSocket_OnGReady;
		mBaseCamp.Socket_OnInit -= vSocket_OnInit;
		mBaseCamp.Socket_OnDrawBall -= vSocket_OnDrawBall;
		mBaseCamp.Socket_OnLottery -= vSocket_OnLottery;
		mBaseCamp.Socket_OnLotteryState -= vSocket_OnLotteryState;
		mBaseCamp.Socket_OnBrocastMsg -= vSocket_OnBrocastMsg;
		mBaseCamp.Socket_OnFinish -= vSocket_OnFinish;
		mBaseCamp = null;
	}

	private void vSocket_OnGReady(int _state, object[] _data)
	{
		mBaseCamp.CurrentGameStatus = BaseCamp.GameStatus.Playing;
	}

	private void vSocket_OnInit(int _state, object[] _data)
	{
		if ( _data == null ) { return; }

		FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_GET_GINIT );
		FunnelManager.Instance.GA_ViewTracking( GA.VIEW_GAME );

		// gInit can arrive more than once, so the previous round's state is cleared first.
		vVarReset();
		mBaseCamp.CurrentGameStatus = BaseCamp.GameStatus.Playing;

		object[] _players = _data[0] as object[];
		for ( int i = 0; i < _players.Length; i++ )
		{
			mPlayerList.Add( _players[i] as object[] );
			// One photo slot per player. Photos fill in later through PlayerImageData; "photo_m"
			// is the default sprite.
			mPlayerImage.Add( null );
			mPlayerDefaultImage.Add( "photo_m" );
		}
		mSelfPos = _data[1].ToString();

		string[] _intro = vToStringArray( _data[2] );
		GameIntroManager.Player = _intro[0];
		GameIntroManager.Ticket = _intro[1];
		GameIntroManager.Cost = _intro[2];
		GameIntroManager.FullHouse = _intro[3];
		GameIntroManager.FourCorners = _intro[4];
		GameIntroManager.EarlyFive = _intro[5];
		GameIntroManager.ThreeLines = _intro[6];

		object[] _tickets = _data[3] as object[];
		for ( int i = 0; i < _tickets.Length; i++ )
		{
			mTicketList.Add( vToStringArray( _tickets[i] ) );
			mTicketMarkList.Add( new bool[TICKET_SIZE] );
		}

		GameStateManager.DropTime = float.Parse( _data[4].ToString() );
		mDrawedBallList.AddRange( vToStringArray( _data[5] ) );
		if ( mDrawedBallList.Count > 0 )
		{
			// Passes a copy, so later draws do not change GameStateManager's list.
			GameStateManager.DrawedBallList = new List<string>( mDrawedBallList );
			GameStateManager.ReShowDrawBall();
		}

		string[] _winners = vToStringArray( _data[6] );
		for ( int i = 0; i < _winners.Length; i++ )
		{
			// Winner i holds prize i. Prizes won before joining are shown without animation.
			if ( _winners[i] != "-1" )
			{
				ClaimManager.ButtonState( CLAIM_LIST[i] );
				AnimationManager.ShowAnimation( false, _winners[i] == mSelfPos, CLAIM_LIST[i] );
			}
		}

		PlayerInfoManager.PlayerData = mPlayerList;
		PlayerInfoManager.SetPlayerInfo( int.Parse( mSelfPos ) );

		mGamePlaying = true;
		// The switch button appears only with two or more tickets.
		TicketSwitchButton.IsVisible = mTicketList.Count > 1;
		vTicketShow();

		GamePanel.IsVisible = true;
	}

	private void vSocket_OnDrawBall(int _state, object[] _data)
	{
		// Balls that arrive before gInit or after gFinish are ignored.
		if ( _data == null || !mGamePlaying ) { return; }

		string _ball = _data[0].ToString();
		mDrawedBallList.Add( _ball );
		GameStateManager.GetNewBall( _ball );
	}

	private void vSocket_OnLottery(int _state, object[] _data)
	{
		// Any answer ends the pending claim. A valid claim is shown when gLotteryState arrives; an
		// invalid one gets a message with a 1-based ticket number.
		mClaimGetting = false;

		if ( _data == null || _data[0].ToString() == "1" ) { return; }

		int _ticket = int.Parse( _data[1].ToString() ) + 1;
		GameStateManager.AvatarMsg( new string[] { mBaseCamp.UserNickname, "Ticket " + _ticket + " has no " + vClaimName( _data[2].ToString() ) + "." } );
	}

	private void vSocket_OnLotteryState(int _state, object[] _data)
	{
		if ( _data == null ) { return; }

		string _pos = _data[0].ToString();
		string _claim = _data[1].ToString();
		bool _self = _pos == mSelfPos;
		string _nick = mPlayerList[ int.Parse( _pos ) ][1].ToString();

		// Holds back a gFinish that arrives during the animation. The flag is cleared through
		// StateListener when the animation ends.
		StateListener( "claimAnimation", true );
		AnimationManager.ShowAnimation( true, _self, _claim );
		ClaimManager.ButtonState( _claim );
		PlayerInfoManager.ReFreshInfo( int.Parse( _pos ), vToStringArray( _data[2] ) );
		if ( _self )
		{
			GameStateManager.LightAnimationShow();
		}

		GameStateManager.AvatarMsg( new string[] { _nick, vClaimName( _claim ) + "!" } );
		BroadCastManager.TextColor = _self ? mSelfColor : mOtherColor;
		BroadCastManager.BroadContentAdd = new string[] { _nick + " won " + vClaimName( _claim ) + "!", _pos };
	}

	private void vSocket_OnBrocastMsg(int _state, object[] _data)
	{
		if ( _data == null ) { return; }

		string[] _content = vToStringArray( _data );
		// A message with a second element equal to the player's own pos is coloured as the
		// player's own.
		BroadCastManager.TextColor = ( _content.Length == 2 && _content[1] == mSelfPos ) ? mSelfColor : mOtherColor;
		BroadCastManager.BroadContentAdd = _content;
	}

	private void vSocket_OnFinish(int _state, object[] _data)
	{
		if ( _data == null ) { return; }

		mGamePlaying = false;
		mClaimGetting = false;
		// The result shows now, or once the claim animation ends.
		mFinishData = _data;
		mBaseCamp.GameLocation = BaseCamp.UserLocation.None;
		GameStateManager.GameFinishNow();

		vFinishCheck();
	}

	/// <summary>
	/// Called from both gFinish and StateListener. mFinishShow keeps the result from starting
	/// twice.
	/// </summary>
	private void vFinishCheck()
	{
		if ( mFinishData != null && !mFinishShow && !AnimationShow )
		{
			mFinishShow = true;
			StartCoroutine( "vGameFinish" );
		}
	}

	IEnumerator vGameFinish()
	{
		AnimationManager.ShowResultAnimation();

		yield return new WaitForSeconds( RESULT_DELAY );

		AnimationManager.StopCalculatingAni();

		string[] _selfArr = vToStringArray( mFinishData[1] );
		// Element 1 holds the chips now.
		mBaseCamp.GameChips = int.Parse( _selfArr[1] );

		ResultManager.PlayerData = mPlayerList;
		ResultManager.PlayerPhotoData = mPlayerImage;
		ResultManager.PlayerPhotoDefaultData = mPlayerDefaultImage;
		ResultManager.ResultPanel.IsVisible = true;
		ResultManager.ResultShow( mFinishData[0].ToString(), _selfArr, vToStringArray( mFinishData[2] ) );

		FunnelManager.Instance.GA_ViewTracking( GA.VIEW_GAME_RESULT );
	}

	private void vTicketShow()
	{
		string[] _ticket = mTicketList[mNowTicket];
		for ( int i = 0; i < mTicketNumList.Count; i++ )
		{
			TicketNumberCheck _ticketNum = mTicketNumList[i];
			// "0" is an empty cell. Other cells are named after their number.
			bool _empty = _ticket[i] == "0";
			_ticketNum.gameObject.name = _empty ? "TicketBlank_" + i : "TicketNum_" + _ticket[i];
			_ticketNum.NumberLabel.Text = _empty ? string.Empty : _ticket[i];
			_ticketNum.NumCheck = mTicketMarkList[mNowTicket][i];
		}

		TicketIndexLabel.Text = "Ticket " + ( mNowTicket + 1 ) + "/" + mTicketList.Count;
	}

	private void vOnTicketNumClick(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		if ( !mGamePlaying ) { return; }

		TicketNumberCheck _ticketNum = _dfcontrol.GetComponent<TicketNumberCheck>();
		string _num = mTicketList[mNowTicket][_ticketNum.NumberCubeIndex];
		// Only a non-empty, unmarked cell whose number has been drawn can be marked.
		if ( _num == "0" || _ticketNum.NumCheck || !mDrawedBallList.Contains( _num ) ) { return; }

		_ticketNum.ClickFun();
		_ticketNum.NumCheck = true;
		_ticketNum.RecordMark();
	}

	private void vOnTicketSwitch(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		if ( mTicketList.Count < 2 ) { return; }

		// Cycles through the tickets: with three tickets, 0, 1, 2, 0.
		mNowTicket = ( mNowTicket + 1 ) % mTicketList.Count;
		vTicketShow();

		FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_SWITCH_TICKET );
	}

	private string vClaimName(string _claim)
	{
		int _index = System.Array.IndexOf( CLAIM_LIST, _claim );
		// An unknown claim key is shown as it is.
		return _index < 0 ? _claim : CLAIM_NAME[_index];
	}

	private string[] vToStringArray(object _obj)
	{
		object[] _arr = _obj as object[];
		if ( _arr == null ) { return new string[0]; }

		string[] _strArr = new string[_arr.Length];
		for ( int i = 0; i < _arr.Length; i++ )
		{
			// Null elements become empty strings. A non-array gives an empty array.
			_strArr[i] = _arr[i] == null ? string.Empty : _arr[i].ToString();
		}
		return _strArr;
	}

	public void TicketMarkRecord(int _index)
	{
		// Marks are kept per ticket and redrawn by vTicketShow when the ticket is switched.
		mTicketMarkList[mNowTicket][_index] = true;
	}

	public void StateListener(string _state, bool _value)
	{
		mStateDictionary[_state] = _value;

		vFinishCheck();
	}

	// The lobby left the queue before the round began: the game scene goes away.
	public void ReturnToLobby()
	{
		vRemoveSocketEvent();

		Destroy( transform.root.gameObject );
	}

	// The result is closed: BaseCamp reconnects and loads the lobby.
	public void BackToLobby()
	{
		vRemoveSocketEvent();
		StopCoroutine( "vGameFinish" );

		FunnelManager.Instance.GA_ViewTracking( GA.VIEW_BACK_LOBBY );
	}

	public bool AnimationShow
	{
		get
		{
			bool _show;
			return mStateDictionary.TryGetValue( "claimAnimation", out _show ) && _show;
		}
	}

	public string MySelfPos
	{
		get
		{
			return mSelfPos;
		}
	}

	public bool NowTicketUsed
	{
		get
		{
			// True only while playing, with tickets, and with no claim awaiting its answer.
			return mGamePlaying && mTicketList.Count > 0 && !mClaimGetting;
		}
	}

	public bool NowTicketClaimGetting
	{
		get
		{
			return mClaimGetting;
		}

		set
		{
			mClaimGetting = value;
		}
	}

	public string NowTicketIndex
	{
		get
		{
			return mNowTicket.ToString();
		}
	}

	public List<Texture2D> PlayerImageData
	{
		get
		{
			return mPlayerImage;
		}

		set
		{
			// Replaces the list and hands the same list to BroadCastManager.
			mPlayerImage = value;

			BroadCastManager.PlayerPhotoData = mPlayerImage;
		}
	}

	public List<string> PlayerImageDefaultData
	{
		get
		{
			return mPlayerDefaultImage;
		}

		set
		{
			mPlayerDefaultImage = value;

			BroadCastManager.PlayerPhotoDefaultData = mPlayerDefaultImage;
		}
	}
}

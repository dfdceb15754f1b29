/*
 * Runs the lobby's middle row of one invite button and three ticket buttons. It lays the buttons
 * out and enlarges a button while it is pressed. A ticket release becomes a chip check, then a
 * confirmation dialog, then a join request raised through OnJoinGame. Init must run before
 * BuildingButtonHandler and the other methods, because it resolves every control they touch. The
 * ticket price and ticket count live in shared fields that the queue panel, the reconnect path and
 * TotalTickets read later.
 */
using UnityEngine;
using System.Collections;
using Ixvirex.Networking;

public class MiddlePanel : MonoBehaviour {
	public GameObject MiddlePanel_go;
	public GameObject PopPanel_go;
	/// <summary>
	/// Init reads indexes 0 to 2, so this must hold the one-, two- and three-ticket buttons in that
	/// order.
	/// </summary>
	public GameObject[] TicketButton_gos = new GameObject[3];
	public GameObject InviteButton_go;

	// Path
	private PlayerQueue queuePanel;

	// DFUIcontrol
	private dfControl dfMiddlePanel;
	private dfButton dfTicket1_btn;
	private dfButton dfTicket2_btn;
	private dfButton dfTicket3_btn;
	private dfButton dfInvite_btn;

	// Vector
	private Vector2 ticketOriginalSize = Vector2.zero;

	// Setting
	private int joinCostChips;
	public System.Action ToBill;

	// Flag
	private bool isGoLobby;
	/// <summary>
	/// Ticket count of the current selection: 1 to 3 from the buttons, or whatever PlayNow or
	/// DirectPlay receive.
	/// </summary>
	private int totalTickets;

	/// <summary>
	/// Ticket prices, paired by index with CHIPS_INTERVAL, so both arrays must stay the same
	/// length: a player below CHIPS_INTERVAL[i] chips pays TICKET_INTERVAL[i].
	/// </summary>
	private static int [] TICKET_INTERVAL = {
		500, 1000, 2000, 5000, 10000
	};

	private static int [] CHIPS_INTERVAL = {
		20000, 40000, 100000, 200000, 999999
	};

	// Events
	public event System.Action<bool> EnableButtonEventHandler;
	/// <summary>
	/// Raised with the per-ticket price, not the total, and invoked without a null check, so a
	/// listener must be attached before any join.
	/// </summary>
	public event System.Action<int> OnJoinGame;
	public event System.Action OffJoinGame;

	/// <summary>
	/// Records ticket 1's size, which every mouse-up handler restores, the invite button's
	/// included.
	/// </summary>
	public void Init () {
		isGoLobby = false;
		dfMiddlePanel = MiddlePanel_go.GetComponent <dfControl> ();
		dfTicket1_btn = TicketButton_gos [0].GetComponent <dfButton> ();
		dfTicket2_btn = TicketButton_gos [1].GetComponent <dfButton> ();
		dfTicket3_btn = TicketButton_gos [2].GetComponent <dfButton> ();
		ticketOriginalSize = new Vector2 (dfTicket1_btn.Width, dfTicket1_btn.Height);
		dfInvite_btn = InviteButton_go.GetComponent <dfButton> ();

		vLocateButtonPosition ();
	}

	/// <summary>
	/// Spaces four buttons, all taken as the invite button's width: interval is a fifth of the
	/// leftover width and adjustValue is half of it. Example: a 1000-wide panel with 200-wide
	/// buttons gives interval 40 and adjust 20, so the x positions are 20, 240, 560 and 780, and
	/// the row ends at 980.
	/// </summary>
	private void vLocateButtonPosition () {
		float ticketWidth = dfInvite_btn.Width;
		float interval = (dfMiddlePanel.Width - (ticketWidth * 4)) / 5f;
		float adjustValue = interval * 0.5f;

		dfInvite_btn.RelativePosition = new Vector2 (interval - adjustValue, 0);
		dfTicket1_btn.RelativePosition = new Vector2 ((interval * 2) + ticketWidth - (adjustValue * 2), 0);
		dfTicket2_btn.RelativePosition = new Vector2 ((interval * 3) + (ticketWidth * 2) + (adjustValue * 2), 0);
		dfTicket3_btn.RelativePosition = new Vector2 ((interval * 4) + (ticketWidth * 3) + adjustValue, 0);
	}

	/// <summary>
	/// The delegates are created fresh and not stored, so they can't be detached later, and a
	/// second call makes each press fire twice.
	/// </summary>
	public void BuildingButtonHandler () {
		dfTicket1_btn.MouseDown += OnButtonMouseDown ();
		dfTicket2_btn.MouseDown += OnButtonMouseDown ();
		dfTicket3_btn.MouseDown += OnButtonMouseDown ();
		dfTicket1_btn.MouseUp += OnTicketMouseUp (1);
		dfTicket2_btn.MouseUp += OnTicketMouseUp (2);
		dfTicket3_btn.MouseUp += OnTicketMouseUp (3);
		dfInvite_btn.MouseDown += OnButtonMouseDown ();
		dfInvite_btn.MouseUp += OnInviteFriendsHandler ();
	}

	public void EnableButtonHandler (bool _active) {
		dfTicket1_btn.IsEnabled = _active;
		dfTicket2_btn.IsEnabled = _active;
		dfTicket3_btn.IsEnabled = _active;
		dfInvite_btn.IsEnabled = _active;
	}

	public void RemoveButtonHandler () {
	}

	/// <summary>
	/// Grows the control by 10% and asks listeners to disable all buttons until a dialog or the
	/// join flow re-enables them.
	/// </summary>
	private MouseEventHandler OnButtonMouseDown () {
		return delegate (dfControl _control, dfMouseEventArgs _args) {
			_control.Width *= 1.1f;
			_control.Height *= 1.1f;

			EnableButtonEventHandler (false);
		};
	}

	/// <summary>
	/// _select is the ticket count. For example, 2 sends "ticket2", plays the clip "play02ticket"
	/// and calls vOnToGame(2, vOffJoinGame), so Cancel reports an unaccessed ticket.
	/// </summary>
	private MouseEventHandler OnTicketMouseUp (int _select) {
		return delegate (dfControl _control, dfMouseEventArgs _args) {
			_control.Width = ticketOriginalSize.x;
			_control.Height = ticketOriginalSize.y;

			// Funnel
			Funnel.FunnelSend (Funnel.FUNNEL_LOBBY_PLAY, "ticket" + _select);
			switch (_select) {
				case 1:
					FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_PLAY_ONETICKET);
					break;
				case 2:
					FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_PLAY_TWOTICKET);
					break;
				case 3:
					FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_PLAY_THREETICKET);
					break;
				default:
					break;
			}

			// Click Sound
			SoundManager.Instance.Play(SoundTypeEnum.Voice, "play0" + _select + "ticket");
			SoundManager.Instance.Play (SoundTypeEnum.Effect, "lobbyclick2");

			vOnToGame (_select, vOffJoinGame);
		};
	}
	private GameObject vAddPrefabPanel (string _prefabStr) {
		GameObject prefabObj = Instantiate (Resources.Load ("Prefab/LobbyPrefab/" + _prefabStr + "Panel")) as GameObject;
		prefabObj.transform.parent = PopPanel_go.transform;
		
		return prefabObj;
	}

	private MouseEventHandler OnInviteFriendsHandler () {
		return delegate (dfControl _control, dfMouseEventArgs _args) {
			// When not logged in, the invite waits for FB.Init's callback, but the size reset
			// below runs at once either way.
			if (!BaseCamp.Instance.FB_IsLoggedIn) {
				FB.Init(Facebook_OnInit, null);
			} else {
				Facebook_OnInit();
			}

			_control.Width = ticketOriginalSize.x;
			_control.Height = ticketOriginalSize.y;
		};
	}

	private void Facebook_OnInit () {
		IxvirexInvite.ShowFacebookInvite ("Hello!! My FaceBook Friends!");

		Funnel.FunnelSend (Funnel.FUNNEL_SHARE, Funnel.INVITE_FB);
		FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_INVITE_FRIEND);

		EnableButtonEventHandler (true);
	}

	/* Functions */
	private int  vOnToGame (int _select, System.Action _cancelFunction) {

		// Funnel
		FunnelManager.Instance.GA_ViewTracking (GA.VIEW_LOBBY_TOGAME_CHECK);

		// These fields are what vOnJoinGame and vOnQueue use once the player confirms.
		totalTickets = _select;
		joinCostChips = vTicketCost ();

		// The check uses <=, so an exact balance is refused. Example: 2 tickets with 1000 chips
		// cost 500 each, 1000 in total, so the "Get chips" dialog opens; 1001 chips reaches the
		// confirmation.
		if (BaseCamp.Instance.GameChips <= (joinCostChips * totalTickets)) {
			DialogManager.Instance.DialogShow(GA.VIEW_LOBBY, 
			                                  "Sorry",
			                                  "<font size=25>You don't have enough chips to continue.</font>",
			                                  "Get chips",
			                                  ToBill);
			EnableButtonEventHandler (true);
			return 0;
		}

		string Title = "Ticket Cost";
		string subtitle =
			"<font size=25>Your are playing with <b color=yellow>" +
			totalTickets +
			"</b> tickets.<br>Total ticket cost <b color=yellow>" +
				AdjustmentModel.FormatNumber((joinCostChips * totalTickets).ToString()) +
				"</b>.</font>";

		// OK runs vOnJoinGame and Cancel runs the caller's action; the buttons stay disabled while
		// this dialog is open.
		MenuButtonManager.Instance.OpenDialogGUI (
			CommandDialogManager.DialogType.RichText,
			Title,
			subtitle,
			vOnJoinGame,
			_cancelFunction,
			"OK",
			"Cancel");

		EnableButtonEventHandler (false);
		return joinCostChips;
	}

	/// <summary>
	/// Skips both the chip check and the confirmation. If NewbiePlay is 0, it takes the full
	/// vOnJoinGame path; otherwise it shows a loader and only raises OnJoinGame, creating no queue
	/// panel.
	/// </summary>
	public void PlayNow (int _select) {
		totalTickets = _select;
		joinCostChips = vTicketCost ();

		EnableButtonEventHandler (false);
		
		if (BaseCamp.Instance.NewbiePlay == 0) {
			vOnJoinGame ();
		} else {
			isGoLobby = true;
			DialogManager.Instance.ChipsFallAniLoading ("Pairing...");

			// Funnel
			FunnelManager.Instance.GA_ViewTracking (GA.VIEW_LOBBY_AUTOTOGAME_WAITING);
			FunnelManager.Instance.GA_PingTracking (GA.EVENT_PING, "PingGet", "CheckPlayPing", NetworkManager.Instance.PingTime);

			OnJoinGame (joinCostChips);
		}
	}

	public void DirectPlay (int _ticket, System.Action _cancelFunction) {
		totalTickets = _ticket;
		vOnToGame (_ticket, _cancelFunction);
	}

	/// <summary>
	/// Sets isGoLobby so that OnRC_GoLobby can resend this join after a reconnect; only Init clears
	/// it.
	/// </summary>
	private void vOnJoinGame() {
		isGoLobby = true;
		OnJoinGame (joinCostChips);
		vOnQueue ();

		DialogManager.Instance.SimpleMessage ("Connecting...", "OK");
		HideAllDialog();
		EnableButtonEventHandler (false);

		// Funnel
		FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_ACCESS_TICKET);
		FunnelManager.Instance.GA_PingTracking (GA.EVENT_PING, "PingGet", "CheckPlayPing", NetworkManager.Instance.PingTime);
		FunnelManager.Instance.GA_ViewTracking (GA.VIEW_LOBBY_TOGAME_CONNECTING);
	}

	private void HideAllDialog () {
		// Needs a scene object named LotteryCard; without one, Find returns null and this line
		// throws.
		GameObject.Find ("LotteryCard").GetComponent<dfControl> ().IsVisible = false;
	}

	private void vOffJoinGame() {
		DialogManager.Instance.CallEnableButtonEvent ();

		FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_UNACCESS_TICKET);
	}

	/// <summary>
	/// Takes the price of the first chip bound the player is below, else the last price. For
	/// example, 15000 chips pays 500, 20000 pays 1000 because the test is strict, and 999999 or
	/// more pays 10000.
	/// </summary>
	private int vTicketCost () {
		int userChips = BaseCamp.Instance.GameChips;
		int size = TICKET_INTERVAL.Length;
		int total = TICKET_INTERVAL [size - 1];

		for (int i = 0; i < size; i++) {
			if (userChips < CHIPS_INTERVAL [i]) {
				total = TICKET_INTERVAL [i];
				break;
			}
		}

		return total;
	}

	private void vOnQueue () {
		// The panel is created once and reused, so OffQueue is subscribed only once.
		if (queuePanel == null) {
			queuePanel = vAddPrefabPanel ("Queue").AddComponent <PlayerQueue> ();
			queuePanel.OffQueue += vOffQueue;
		}

		// On the first call these are set right after AddComponent and before PlayerQueue.Start,
		// which reads them to fill its labels.
		queuePanel.GameBase = joinCostChips;
		queuePanel.TotalTickets = totalTickets;
	}

	private void vOffQueue () {
		OffJoinGame ();
	}

	public void OnRC_GoLobby () {
		print ("middle panel rc " + isGoLobby);
		if (isGoLobby) {
			OnJoinGame (joinCostChips);
			DialogManager.Instance.SimpleMessage ("Reconnecting...", "OK");
		}
	}

	/// <summary>
	/// Raises OffJoinGame but leaves the panel's visibility alone.
	/// </summary>
	public void CloseQueuePanel (bool _value) {
		if (queuePanel != null) {
			vOffQueue();
		}
	}

	public void OnSJS2 (int _playersTicket, int _totalTickets) {
		if (queuePanel != null) {
			queuePanel.OnSJS2 (_playersTicket, _totalTickets);
		}
	}

	/// <summary>
	/// Each value restarts the queue panel's countdown. -2 also hides the panel, positive values
	/// tween the lobby in, and values set before any panel exists are dropped.
	/// </summary>
	public int QueueTime {
		set {
			if (queuePanel != null) {
				queuePanel.QueueTime = value;

				if (value == -2) {
					queuePanel.Hide();
				} else if (value > 0) {
					LobbyTweenEffect.Instance.DFTweenMoveIn ();
				}
			}
		}
	}

	public string TotalTickets {
		get {
			return totalTickets.ToString ();
		}
	}
}

/*
 * The waiting screen shown while a join is pending. On Start it finds its child controls by name,
 * fills the screen, shows itself and fills its labels. Two coroutines run while queueTime is 0 or
 * more: a typewriter "Printing card..." message and a one-second countdown. The back button raises
 * OffQueue and then hides the panel.
 */
using UnityEngine;
using System.Collections;

public class PlayerQueue : MonoBehaviour {
	private GameObject queuePanel_go;
	private GameObject mainPanel_go;

	private dfControl dfQueuePanel;
	private dfButton dfBack_btn;
	private dfLabel dfMSG_txt;
	private dfLabel dfToGameTime_txt;
	private dfLabel dfPlayerNum_txt;
	private dfLabel dfCostNum_txt;
	private dfLabel dfTicketNum_txt;

	private const string WORD_PRINTING_CARD = "Printing card...";

	private int totalTickets;
	private int gameBase;
	private int queueTime;
	private int animation_num;
	private string word_printing_card = string.Empty;

	public event System.Action OffQueue;
	public event System.Action<string> OnSendInviteCode;

	private void Start () {
		queuePanel_go = this.gameObject;
		// These child names must match the prefab, or the lookups return null and Start throws.
		mainPanel_go = this.transform.FindChild ("MainPanel").gameObject;

		dfQueuePanel = queuePanel_go.GetComponent <dfControl> ();
		dfBack_btn = mainPanel_go.transform.FindChild ("BackButton").GetComponent <dfButton> ();
		dfBack_btn.Click += OffPlayerQueueClickHandler;
		dfMSG_txt = mainPanel_go.transform.FindChild ("MSG").GetComponent <dfLabel> ();
		dfToGameTime_txt = mainPanel_go.transform.FindChild ("WaitingTimeLabel").GetComponent <dfLabel> ();
		Transform introPanel = mainPanel_go.transform.FindChild ("GameIntroPanel");
		dfPlayerNum_txt = introPanel.FindChild ("PlayerNumLabel").GetComponent <dfLabel> ();
		dfCostNum_txt = introPanel.FindChild ("CostNumLabel").GetComponent <dfLabel> ();
		dfTicketNum_txt = introPanel.FindChild ("TicketNumLabel").GetComponent <dfLabel> ();

		// Initial
		dfQueuePanel.RelativePosition = new Vector2 (0, 0);
		dfQueuePanel.Size = dfQueuePanel.GetManager ().GetScreenSize ();

		// Show!
		Show ();
		// Uses the values MiddlePanel set right after AddComponent. Example: totalTickets 2 and
		// gameBase 1000 show 2, 1000 and 2000.
		OnSJS2 (totalTickets, gameBase);
	}

	private void OnDestroy () {
		// Destory!
		if (queuePanel_go) {
			dfBack_btn.Click -= OffPlayerQueueClickHandler;

			Destroy (queuePanel_go);
		}
	}

	public void Show () {
		dfQueuePanel.IsVisible = true;

		StartCoroutine (vPrintingCardAnimation ());
		StartCoroutine (vWaitASecondDisplay (0.3f));
		dfBack_btn.IsEnabled = true;
	}

	/// <summary>
	/// The back button is disabled at once so that it can't fire during the 0.3-second delay before
	/// the panel hides.
	/// </summary>
	public void Hide () {
		dfBack_btn.IsEnabled = false;
		StartCoroutine (vWaitASecondHide (0.3f));
	}

	public int QueueTime {
		set {
			queueTime = value;

			// Starting and stopping the coroutine by name keeps only one countdown running each
			// time the value is set.
			StopCoroutine ("vToGameTimeAnimation");
			StartCoroutine ("vToGameTimeAnimation");
		}
	}

	public int TotalTickets {
		set {
			totalTickets = value;
		}
	}

	public int GameBase {
		set {
			gameBase = value;
		}
	}

	public void OnSJS2 (int _playersTicket, int _totalTickets) {

		int totalCost = _playersTicket * _totalTickets;

		dfPlayerNum_txt.Text = _playersTicket + "";
		dfTicketNum_txt.Text = _totalTickets + "";
		dfCostNum_txt.Text = totalCost + "";
	}

	/* ========== *
	 *  Handlers  *
	 * ========== */
	private void OffPlayerQueueClickHandler (dfControl control, dfMouseEventArgs mouseEvent) {

		FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_WAITING_BACK_LOBBY);

		OffQueue ();
		Hide ();
	}

	private IEnumerator vWaitASecondDisplay (float _sec) {
		yield return new WaitForSeconds (_sec);

		FunnelManager.Instance.GA_ViewTracking (GA.VIEW_LOBBY_TOGAME_WAITING);
	}
	
	private IEnumerator vWaitASecondHide (float _sec) {
		yield return new WaitForSeconds (_sec);

		dfQueuePanel.IsVisible = false;
	}

	/* ==================== *
	 *  Queue Animation!!!  *
	 * ==================== */
	private IEnumerator vPrintingCardAnimation () {
		yield return new WaitForSeconds (1.0f);

		// Every 0.3 seconds after the first second, one more character of the phrase appears with
		// a "_" cursor. After the full phrase shows, the text restarts from empty.
		while (queueTime >= 0) {

			yield return new WaitForSeconds (0.3f);
			word_printing_card += WORD_PRINTING_CARD [animation_num];
			dfMSG_txt.Text = word_printing_card + "_";
			animation_num++;

			if (animation_num == WORD_PRINTING_CARD.Length) {
				word_printing_card = string.Empty;
				animation_num = 0;
			}
		}
	}

	private IEnumerator vToGameTimeAnimation () {
		// Shows the value, waits one second, then decrements. A start of 3 shows 3, 2, 1 and 0,
		// then stops once queueTime reaches -1, which also ends the message animation.
		while (queueTime >= 0) {
			dfToGameTime_txt.Text = queueTime.ToString ();
			yield return new WaitForSeconds (1.0f);
			queueTime--;
		}
	}
}

/*
 * Turns clicks on the claim buttons into claim requests. When the current ticket is in use, a
 * click marks a claim as in progress on GameMain. It then passes the ticket index and claim type
 * to BaseCamp.Instance.Send as a "gLottery" message and records a tracking event for that claim
 * type. ButtonState greys out and disables a button by name. The click handlers added in Awake are
 * removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClaimManager : MonoBehaviour
{
	public GameMain GameMain;

	public dfPanel ClaimPanel;

	public List<dfButton> ButtonList;

	/// <summary>
	/// Maps each button's GameObject name to the claim type that is sent. A clicked button whose
	/// name is not one of the six keys throws on lookup.
	/// </summary>
	private Dictionary<string, string> btnState = new Dictionary< string, string>();

	private void Awake()
	{
		vVarReset();

		vInitCanvas();
	}

	private void OnDestroy()
	{
		vVarReset ();

		for (int i = 0; i < ButtonList.Count; i++)
		{
			ButtonList [i].Click -= vClaimAction;
		}
	}

	private void vVarReset()
	{
		btnState["EarlyFive"] 		= "EarlyFive";
		btnState["TopLine"] 		= "TopLine";
		btnState["MiddleLine"] 		= "MiddleLine";
		btnState["BottomLine"] 		= "BottomLine";
		btnState["FourCorner"] 		= "FourCorner";
		btnState["FullHouse"] 		= "FullHouse";
	}

	private void vInitCanvas()
	{
		for (int i = 0; i < ButtonList.Count; i++)
		{
			ButtonList [i].Click += vClaimAction;
		}
	}

	private void vClaimAction(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		// Clicks are ignored until the current ticket is marked as used.
		if ( !GameMain.NowTicketUsed )
		{
			return;
		}

		GameMain.NowTicketClaimGetting = true;

		BaseCamp.Instance.Send ("gLottery", new string[] { GameMain.NowTicketIndex, btnState[_dfcontrol.name] });

		switch ( btnState [ _dfcontrol.name ] )
		{
		case "EarlyFive": 
			FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_EARLYFIVE_CLAIM );
			break;
		case "TopLine": 
			FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_TOPLINE_CLAIM );
			break;
		case "MiddleLine": 
			FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_MIDDLELINE_CLAIM );
			break;
		case "BottomLine": 
			FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_BOTTOMLINE_CLAIM );
			break;
		case "FourCorner": 
			FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_FOURCORNERS_CLAIM );
			break;
		case "FullHouse": 
			FunnelManager.Instance.GA_EventTracking( GA.EVENT_GAME, GA.ACTION_FULLHOUSELINE_CLAIM );
			break;
		default:
			break;
		}
	}

	public void ButtonState(string _targetBtn )
	{
		for (int i = 0; i < ButtonList.Count; i++)
		{
			// Only the first button with a matching name changes; if no name matches, every button
			// is left as it is.
			if ( ButtonList[i].name == _targetBtn )
			{
				ButtonList [ i ].BackgroundSprite = "btn_01_2";
				ButtonList [ i ].Opacity = 0.4f;
				ButtonList [ i ].IsInteractive = false;
				break;
			}
		}
	}
}

/*
 * Holds the game intro values as strings. Each property stores its value and copies it unchanged
 * into its matching label.
 */
using UnityEngine;

public class GameIntroManager : MonoBehaviour {

	public dfLabel PlayerLabel, TicketLabel, CostLabel, FullHouseLabel, FourCornersLabel, EarlyFiveLabel, ThreeLinesLabel;
	/// <summary>
	/// Nothing is formatted or parsed, so a value such as "3" appears in its label exactly as
	/// given. A label is written only when its own property is set.
	/// </summary>
	private string playerNum, ticketNum, costNum, fullHouseNum, fourCornersNum, earlyFiveNum, threeLineNum;

	public string  Player
	{
		get
		{
			return playerNum;
		}

		set
		{
			playerNum = value;

			PlayerLabel.Text = playerNum;
		}
	}

	public string Ticket
	{
		get
		{
			return ticketNum;
		}

		set
		{
			ticketNum = value;

			TicketLabel.Text = ticketNum;
		}
	}

	public string Cost
	{
		get
		{
			return costNum;
		}

		set
		{
			costNum = value;

			CostLabel.Text = costNum;
		}
	}

	public string FullHouse
	{
		get
		{
			return fullHouseNum;
		}

		set
		{
			fullHouseNum = value;

			FullHouseLabel.Text = fullHouseNum;
		}
	}

	public string FourCorners
	{
		get
		{
			return fourCornersNum;
		}

		set
		{
			fourCornersNum = value;

			FourCornersLabel.Text = fourCornersNum;
		}
	}

	public string EarlyFive
	{
		get
		{
			return earlyFiveNum;
		}

		set
		{
			earlyFiveNum = value;

			EarlyFiveLabel.Text = earlyFiveNum;
		}
	}

	public string ThreeLines
	{
		get
		{
			return threeLineNum;
		}

		set
		{
			threeLineNum = value;

			ThreeLinesLabel.Text = threeLineNum;
		}
	}
}

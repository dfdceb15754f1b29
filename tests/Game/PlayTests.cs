using System;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class PlayTests
{
	// a new user (Facebook login) in the lobby with its first pop-ups closed presses a ticket button
	public static void Press(Game game, string button, string answer)
	{
		// A three-second wait is what lets the queue test match `WaitingTimeLabel` against a
		// single digit from 1 to 3.
		Game.Server.WaitSeconds = 3;
		Game.Server.BallSeconds = 0.3;
		Game.Server.EndRounds();
		// Taken before login, so that commands received for earlier tests on the same server are
		// not matched by `Sent`.
		From = Game.Server.Received().Count;
		// A second `Press` in an already logged-in game skips the login and goes straight to the
		// pop-ups.
		if (Application.loadedLevelName != "LobbyScene")
		{
			game.Do("click FBLogin");
			game.Until(() => Application.loadedLevelName == "LobbyScene", 20);
		}
		// Each pass clicks the gift, then the close button, then dumps the screen. It repeats
		// until no path under `PopPanel/` is listed, because pop-ups can keep arriving over
		// several frames.
		game.Until(() => !game.Do("click Gift_2", "wait 0.3", "click CloseButton", "wait 0.3", "show").Contains("PopPanel/"), 20);
		game.Do("click " + button, "wait 0.3");
		game.UntilShown(answer);
	}

	// the user joins with that many tickets and waits in the queue
	public static void Join(Game game, int tickets)
	{
		Press(game, "Ticket" + tickets, "Ticket Cost");
		game.Do("click m_Confirm", "wait 0.5");
	}

	public static int From;	// commands the server had received when the test's user logged in

	// runs frames until the server has received that command (after the first skip ones, else since the login)
	public static void Sent(Game game, string key, int skip = -1)
	{
		// A negative `skip` means "search from `From`". Callers pass a count taken just before an
		// action, so the match must come from that action.
		game.Until(() => Game.Server.WaitFor(key, 0, skip < 0 ? From : skip) != null, 20);
	}

	static User Me()
	{
		return Game.Server.FindUser(BaseCamp.Instance.UserID);
	}

	[Fact]
	public void TicketButtonsPriceTicketsByTheChips()
	{
		// Saves the start amount and lowers it to 400, below the 1,500 that three tickets cost, so
		// the button brings up the not-enough-chips dialog. The `finally` puts the shared value
		// back even if an assertion fails.
		int chips = Game.Server.StartChips;
		Game.Server.StartChips = 400;
		try
		{
			using (Game game = new Game())
			{
				Press(game, "Ticket3", "You don't have enough chips to continue.");
				Assert.Contains("\"Get chips\"", game.Show());
				game.Do("click Button1", "wait 0.5");
				Assert.Contains("GetChipsPanel", game.Show());
			}
		}
		finally { Game.Server.StartChips = chips; }

		// With the default start chips the same button opens the cost dialog. Three tickets at 500
		// each give the 1,500 shown, matching the 500 sent in `go_lobby` and `conditionJoin`.
		using (Game game = new Game())
		{
			Press(game, "Ticket3", "Ticket Cost");
			Assert.Contains("<b color=yellow>3</b> tickets.<br>Total ticket cost <b color=yellow>1,500</b>", game.Show());
			game.Do("click m_Cancel", "wait 0.3");
			Assert.DoesNotContain("Ticket Cost", game.Show());
			game.Do("click Ticket2", "wait 0.3");
			Assert.Contains("<b color=yellow>2</b> tickets", game.Show());
		}
	}

	[Fact]
	public void OkJoinsTheQueueAndTheRoundStartsInTheGameScene()
	{
		using (Game game = new Game())
		{
			Join(game, 2);
			Assert.Contains("go_lobby [\"0\",\"500\",\"1\"]", Game.Server.Received());
			string screen = game.Show();
			Assert.Contains("\"Connecting...\"", screen);
			Assert.Contains("\"Connecting...\"", screen);
			Sent(game, "conditionJoin [\"2\",\"500\"]");
			game.UntilShown("MSG  \"P");
			screen = game.Show();
			Assert.Contains("GameIntroPanel/PlayerNumLabel  \"2\"", screen);
			Assert.Contains("GameIntroPanel/TicketNumLabel  \"500\"", screen);
			// Two tickets at 500 each give 1000.
			Assert.Contains("GameIntroPanel/CostNumLabel  \"1000\"", screen);
			Assert.Matches("WaitingTimeLabel  \"[123]\"", screen);
			// After leaving the queue the chips button shows 11,000, so this balance of 10,000
			// means the 1,000 for two tickets has been taken.
			Assert.Equal(10000, Me().Chips);

			game.UntilShown("GamePanel/TicketIndexLabel");
			Sent(game, "gReady [\"1\"]");
			// The full screen dump is passed as the failure message. The loops below then check
			// that each `Action<bool>` subscriber left in the two singletons still has a living
			// Unity object as its target.
			Assert.True(!game.Show().Contains("LobbyScene"), game.Show());
			// the lobby's handlers left the base camp and the dialog manager with it
			foreach (object owner in new object[] { BaseCamp.Instance, DialogManager.Instance })
				foreach (FieldInfo e in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
					if (e.GetValue(owner) is Action<bool> handlers)
						Assert.All(handlers.GetInvocationList(), h => Assert.True((UnityEngine.Object) h.Target));
		}
	}

	[Fact]
	public void ARefusedJoinShowsTheMessageAndHidesTheQueue()
	{
		using (Game game = new Game())
		{
			Press(game, "Ticket1", "Ticket Cost");
			// Chips are lowered on the server only after the dialog is open, so the client still
			// sends the join and the server is the one that refuses it.
			Me().Chips = 100;
			game.Do("click m_Confirm");
			game.UntilShown("[Error]Dialog/MainPanel/Title");
			Assert.Contains("DialogContent  \"<font size=25>You don't have enough chips to join this table.</font>\"", game.Show());
			game.Do("wait 0.5");
			Assert.DoesNotContain("QueuePanel", game.Show());
		}
	}

	[Fact]
	public void BackLeavesTheQueueAndReloadsTheLobby()
	{
		using (Game game = new Game())
		{
			Join(game, 1);
			// Counted after the join, so the `mRC_try` matched below must come from the Back
			// button.
			int sent = Game.Server.Received().Count;
			game.Until(() => GameObject.Find("GameMain") != null);
			game.Do("click QueuePanel(Clone)/MainPanel/BackButton", "wait 0.1");
			Assert.Contains("Back to Lobby, Please Wait...", game.Show());
			Assert.Null(GameObject.Find("GameMain"));
			// 11,000 on the chips button later means leaving the queue returned the 500 for the
			// one ticket.
			Sent(game, "mRC_try", sent);
			game.Do("wait 1");
			Assert.Equal("LobbyScene", Application.loadedLevelName);
			Assert.DoesNotContain("QueuePanel", game.Show());
			Assert.Contains("ChipsButton  \"11,000\"", game.Show());
		}
	}

	[Fact]
	public void ANewUsersFirstGameStartsAtOnce()
	{
		// Makes the server start a new user's first game with two tickets. Reset to 0 in `finally`
		// because the server is shared.
		Game.Server.FirstGameTickets = 2;
		try
		{
			using (Game game = new Game())
			{
				Game.Server.WaitSeconds = 2;
				// Set by hand because this test logs in without `Press`.
				From = Game.Server.Received().Count;
				game.Do("click FBLogin");
				game.UntilShown("ChipsFallDialogPanel(Clone)/MessageText");
				Sent(game, "go_lobby [\"0\",\"500\",\"1\"]");
				Sent(game, "conditionJoin [\"2\",\"500\"]");
				Game.Server.Send("sJS2", "[\"2\",\"500\"]");	// no queue panel to tell
				game.Until(() => GameObject.Find("GameMain") != null && GameObject.Find("LobbyScene") == null, 20);
				game.UntilShown("\"Ticket 1/2\"");
				// `game.Output` is the client's log; a new user's path into the game must write no
				// exception there.
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally { Game.Server.FirstGameTickets = 0; }
	}

	[Fact]
	public void AUserQueuedWhenTheConnectionDropsIsPutBackInTheQueue()
	{
		using (Game game = new Game())
		{
			Join(game, 1);
			Sent(game, "conditionJoin");
			int sent = Game.Server.Received().Count;
			// The count is taken before the drop, so the `go_lobby` matched below is the one sent
			// again after reconnecting.
			Game.Server.DropClients();
			game.UntilShown("\"Reconnecting...\"");
			Sent(game, "go_lobby", sent);
			game.UntilShown("GamePanel/TicketIndexLabel");
			// 10,500 is the 11,000 balance less 500 for one ticket, charged once even though the
			// join was sent twice.
			Assert.Equal(10500, Me().Chips);
		}
	}
}

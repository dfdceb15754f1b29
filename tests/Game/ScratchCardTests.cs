/*
 * Tests the scratch-card feature end to end. `Lobby` logs in as a guest and rewrites the server's
 * `User` record: cards held, the start of the 30-day run, the last play date and the prize list.
 * It then waits for the lobby tip to appear. `OpenProgress` and `Card` click through to the
 * progress canvas and then to a dealt card, so tests call them in that order. Assertions read the
 * screen dump, the commands the server received after a recorded count, and components found by
 * object name, some through reflection on private fields.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class ScratchCardTests
{
	// logs in; the user has these cards on that day of the 30 (1 and 5 are bonus days), today not played yet
	static User Lobby(Game game, int cards, int today)
	{
		game.GuestLogin();
		User u = Game.Server.FindUser(BaseCamp.Instance.UserID);
		u.ScratchCards = cards;
		// Moves the start back so that today is day `today`. For example, `today` 6 gives a start
		// five days ago, which is why Day6 is highlighted in the progress test.
		u.ScratchStart = DateTime.Today.AddDays(1 - today);
		// The default date means no play recorded, so today counts as not yet played.
		u.ScratchPlayed = default(DateTime);
		u.ScratchPrizes.Clear();
		game.UntilShown("ScratchCardTip");
		return u;
	}

	static void OpenProgress(Game game)
	{
		game.Do("click ScratchCardTip");
		game.UntilShown("ProgressCanvas/CardNum");
		game.Do("wait 0.5");	// it pops up
	}

	// opens the progress and gets a card: the six amounts
	static string[] Card(Game game, int cardsLeft)
	{
		game.Do("click Scratch");
		game.UntilShown("ScratchCanvas/CardNum  \"" + cardsLeft + "\"");
		// Collects the digits of every `Card/RewardN/Amount` line, in the order the dump lists
		// them.
		return Regex.Matches(game.Show(), "Card/Reward\\d/Amount  \"(\\d+)\"").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void TheTipShowsTheNumberOfCards()
	{
		using (Game game = new Game())
		{
			User u = Lobby(game, 2, 1);
			// Restarting and logging in again keeps the same server user, so the changed card
			// count has to come from a fresh login.
			game.Start();
			game.GuestLogin();
			game.UntilShown("ScratchCardTip/CardNum  \"2\"");

			u.ScratchCards = 0;
			game.Start();
			game.GuestLogin();
			game.UntilShown("ScratchCardTip  \"Scratch Card\"");
			Assert.DoesNotContain("ScratchCardTip/CardNum", game.Show());
		}
	}

	[Fact]
	public void TheTipOpensTheProgressOfThirtyDays()
	{
		using (Game game = new Game())
		{
			Lobby(game, 2, 6);
			// Counted before opening, so the `scratchCardStatus` found must be requested by the
			// click.
			int from = Game.Server.Received().Count;
			OpenProgress(game);
			Assert.NotNull(Game.Server.WaitFor("scratchCardStatus", 5000, from));
			string screen = game.Show();
			Assert.Contains("ProgressCanvas/CardNum  \"2\"", screen);
			Assert.Contains("Week1/Day1/Checked", screen);
			// With `today` 6, day 5 is a bonus day worth two cards and is already checked because
			// it lies in the past; day 7 is not.
			Assert.Contains("Week1/Day5/Cards  \"x2\"", screen);
			Assert.Contains("Week1/Day5/Checked", screen);
			Assert.Contains("Week1/Day6/Back  sprite scratchCard_bg_today", screen);
			Assert.Contains("Week1/Day6/Today  \"6\"", screen);
			Assert.DoesNotContain("Day7/Checked", screen);
			Assert.Contains("Week2/Day10/Cards  \"x2\"", screen);
			Assert.Contains("Week5/Day30/Cards  \"x5\"", screen);
			Assert.Contains("ProgressCanvas/Message  \"" + Game.Server.ScratchMessage + "\"", screen);
			Assert.Contains("Tip/TipText  \"Play Now!\"", screen);
			Assert.Contains("ProgressCanvas/Scratch  \"Scratch\"", screen);
		}
	}

	[Fact]
	public void AfterTheBigBannerTheProgressOpensByItself()
	{
		using (Game game = new Game())
		{
			// One card on day 1 makes the big banner appear. Closing it must request the status
			// and open the progress without a click on the tip.
			Lobby(game, 1, 1);
			game.UntilShown("BigBannerPanel(Clone)/MainPanel/CloseButton");
			int from = Game.Server.Received().Count;
			game.Do("click BigBannerPanel(Clone)/MainPanel/CloseButton");
			Assert.NotNull(Game.Server.WaitFor("scratchCardStatus", 5000, from));
			game.UntilShown("ProgressCanvas/CardNum  \"1\"");
		}
	}

	[Fact]
	public void WithNoCardTheProgressTellsHowToGetOne()
	{
		using (Game game = new Game())
		{
			Lobby(game, 0, 5);
			OpenProgress(game);
			string screen = game.Show();
			Assert.Contains("NoCardTip  \"Get 2 cards by playing now!\"", screen);
			Assert.DoesNotContain("ProgressCanvas/Scratch", screen);
		}
	}

	[Fact]
	public void ScratchGetsACardWithSixAmounts()
	{
		using (Game game = new Game())
		{
			User u = Lobby(game, 2, 1);
			OpenProgress(game);
			int from = Game.Server.Received().Count;
			string[] amounts = Card(game, 1);
			Assert.NotNull(Game.Server.WaitFor("getScratchCard", 5000, from));
			Assert.Equal(6, amounts.Length);
			// Exactly three of the six amounts must equal the single prize the server recorded for
			// this card. The server's count drops from 2 to 1.
			Assert.Equal(3, amounts.Count(a => a == u.ScratchPrizes.Values.Single().ToString()));
			Assert.Equal(1, u.ScratchCards);

			// a finger held left of the card cuts no hole in its mask
			MaskCamera mask = GameObject.Find("MaskCamera").GetComponent<MaskCamera>();
			// The card rect spans x 256 to 1024, so a finger at x 100 is outside it. The mask
			// texture read back afterwards must then have no pixel with alpha above 0.
			mask.CanvasRect = new Rect(256, 104, 768, 512);
			mask.NowInput = true;
			StandInPlayer.SetMouse(new Vector3(100, 300, 0));
			game.Do("wait 0.1");
			mask.NowInput = false;
			RenderTexture rt = mask.camera.targetTexture;
			// `ReadPixels` copies from the active render texture, so the mask's texture is made
			// active for the copy and cleared afterwards.
			Texture2D pixels = new Texture2D(rt.width, rt.height);
			RenderTexture.active = rt;
			pixels.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
			RenderTexture.active = null;
			Assert.DoesNotContain(pixels.GetPixels(0, 0, rt.width, rt.height), c => c.a > 0);
		}
	}

	[Fact]
	public void WithNoAnswerScratchAsksToTryAgain()
	{
		using (Game game = new Game())
		{
			User u = Lobby(game, 1, 1);
			OpenProgress(game);
			// The server's card count is set to 0 after the progress opens, so the client still
			// offers Scratch but gets no card back.
			u.ScratchCards = 0;
			game.Do("click Scratch");
			Time.timeScale = 30;	// the client waits 60 seconds
			game.UntilShown("Please Try Again!", 10);
			Time.timeScale = 1;
			Assert.DoesNotContain("LotteryCard", game.Show());
		}
	}

	[Fact]
	public void ScratchingTheThreeEqualAmountsPaysThePrize()
	{
		using (Game game = new Game())
		{
			User u = Lobby(game, 2, 1);
			OpenProgress(game);
			string[] amounts = Card(game, 1);
			string serial = u.ScratchPrizes.Keys.Single();
			int prize = u.ScratchPrizes[serial], chips = BaseCamp.Instance.GameChips, serverChips = u.Chips;
			// `wins` holds the 1-based indices of the three prize amounts; `other` is the first
			// index not among them.
			int[] wins = Enumerable.Range(1, 6).Where(i => amounts[i - 1] == prize.ToString()).ToArray();
			int other = Enumerable.Range(1, 6).First(i => !wins.Contains(i));

			game.Do("drag Reward" + other);
			// Private field `mTex2d` holds the current stroke's picture, read through reflection
			// to check that it is destroyed once later strokes replace it.
			var picture = typeof(ScratchLogic).GetField("mTex2d", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			Texture2D stroke = (Texture2D) picture.GetValue(GameObject.Find("ScratchCanvas").GetComponent<ScratchLogic>());
			game.Do("drag Reward" + wins[0], "drag Reward" + wins[1], "wait 0.2");
			Assert.False(stroke);	// each stroke's picture replaces the last one's
			// After two of the three matches, only the scratched ones report `IsGetReward`, and no
			// prize animation shows yet.
			Assert.True(GameObject.Find("Reward" + wins[1]).GetComponent<RewardCheckScript>().IsGetReward);
			Assert.False(GameObject.Find("Reward" + wins[2]).GetComponent<RewardCheckScript>().IsGetReward);
			Assert.DoesNotContain("PrizeAnimation/Prize", game.Show());

			int from = Game.Server.Received().Count;
			game.Do("drag Reward" + wins[2]);
			game.UntilShown("PrizeAnimation/Prize  \"$" + prize + "\"");
			// The third match sends `scratchedCard` with the card's serial. Both the server
			// balance and the client's `GameChips` rise by the prize.
			Assert.Equal("scratchedCard [\"" + serial + "\"]", Game.Server.WaitFor("scratchedCard", 5000, from));
			game.Until(() => u.Chips == serverChips + prize);
			Assert.Equal(chips + prize, BaseCamp.Instance.GameChips);
			Assert.NotNull(GameObject.Find("Coin"));

			game.UntilShown("ScratchCanvas/More  \"More\"", 30);
			game.Do("click More");
			game.UntilShown("ScratchCanvas/CardNum  \"0\"");
			// With no cards left, finishing the last card shows Exit instead of More.
			game.Do("drag Card");
			game.UntilShown("ScratchCanvas/Exit  \"Exit\"", 30);
			Assert.DoesNotContain("ScratchCanvas/More", game.Show());
			game.Do("click Exit", "wait 0.3");
			Assert.Contains("ProgressCanvas/CardNum  \"0\"", game.Show());
		}
	}

	[Fact]
	public void TodayInTheProgressPlaysWithTheLastNumberOfTickets()
	{
		using (Game game = new Game())
		{
			// Stored before login, so choosing today's day in the progress opens the cost dialog
			// with two tickets.
			PlayerPrefs.SetInt("lastPlayTicketNum", 2);
			Lobby(game, 0, 1);
			OpenProgress(game);
			game.Do("click Day1");
			game.UntilShown("Ticket Cost");
			Assert.Contains("playing with <b color=yellow>2</b> tickets", game.Show());
		}
	}

	[Fact]
	public void BackKeyClosesTheScratchCard()
	{
		using (Game game = new Game())
		{
			Lobby(game, 2, 1);
			OpenProgress(game);
			Card(game, 1);
			game.Do("key Escape", "wait 0.3");
			string screen = game.Show();
			Assert.DoesNotContain("LotteryCard", screen);
			Assert.Contains("LobbyCanvas/BubbleFactory", screen);
			// Escape closes the card and returns to the lobby, and the tip shows one of the two
			// cards left.
			Assert.Contains("ScratchCardTip/CardNum  \"1\"", screen);
		}
	}
}

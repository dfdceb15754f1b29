using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class GameTests
{
	// from the lobby to a running round
	static void Play(Game game, int tickets = 1)
	{
		PlayTests.Join(game, tickets);
		// Join itself is not waited on; the round counts as running once the ticket index label is
		// on screen.
		game.UntilShown("GamePanel/TicketIndexLabel");
	}

	static List<string> Drawn(Game game)
	{
		// Scans the whole log since Game.Start cleared it, so the list is in call order and
		// drawn[0] is the first ball; a logged line gDrawBall ["17"] gives "17".
		return Regex.Matches(game.Output, "gDrawBall \\[\"(\\d+)\"\\]").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
	}

	static List<string> Ticket(Game game)
	{
		// Reads the current screen, so it gives only the ticket being shown, in screen order; the
		// trailing space in the pattern matches the cell's own line and not deeper paths under it.
		return Regex.Matches(game.Show(), "TicketNum_(\\d+) ").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
	}

	// another user, on a second device, uploads a 7x7 photo as its phone does and joins the table the test's user
	// waits at, with one ticket (and stays while connected)
	static TcpClient Seat()
	{
		// The game socket is reached on the port one above the HTTP port that Game puts in
		// http_proxy.
		TcpClient tcp = new TcpClient("127.0.0.1", Game.Server.Port + 1);
		StreamReader reader = new StreamReader(tcp.GetStream());
		Func<string, string> send = line =>
		{
			// Each request is framed as "0", the text and a NUL byte.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes("0" + line + "\0");
			tcp.GetStream().Write(bytes, 0, bytes.Length);
			// Lines are read until one starts with the command name, so pushes that come first are
			// skipped; if the socket closes before that, ReadLine gives null and StartsWith
			// throws.
			string key = line.Split(' ')[0], answer;
			while (!(answer = reader.ReadLine()).StartsWith(key)) { }
			return answer;
		};
		// A new Guid makes a new user on every call; the session key is the field after "1" in the
		// reply, as in fb_connect ["1","abc"] giving abc.
		string session = Regex.Match(send("fb_connect [\"" + Guid.NewGuid() + "\"]"), "\"1\",\"([^\"]+)\"").Groups[1].Value;
		using (var http = new System.Net.Http.HttpClient())
			http.PostAsync("http://india.server.example/big/upload_photo.php?session=" + session, new System.Net.Http.ByteArrayContent(GameServer.Png(7, 7, 7))).Result.EnsureSuccessStatusCode();
		// After this join the other user has 9500 chips, which PressingAnAvatarShowsThatPlayer
		// reads back.
		send("conditionJoin [\"1\",\"500\"]");
		// The other player stays at the table only while this socket is open, so callers keep it
		// in a using.
		return tcp;
	}

	static T Get<T>(string name) where T : Component
	{
		// Find gives null for an unknown name, and the call then throws NullReferenceException.
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void TheRoundStartsWithTheIntroTicketsAvatarsAndNumbers()
	{
		using (Game game = new Game())
		{
			Play(game, 3);
			string screen = game.Show();
			Assert.Contains("GameIntroManager/PlayerLabel  \"1\"", screen);
			Assert.Contains("GameIntroManager/TicketLabel  \"3\"", screen);
			Assert.Contains("GameIntroManager/CostLabel  \"500\"", screen);
			Assert.Contains("GameIntroManager/FullHouseLabel  \"585\"", screen);
			Assert.Contains("TicketIndexLabel  \"Ticket 1/3\"", screen);
			List<string> first = Ticket(game);
			// Every ticket holds 15 numbers.
			Assert.Equal(15, first.Count);
			game.Do("click TicketSwitchButton");
			Assert.Contains("\"Ticket 2/3\"", game.Show());
			// The first ticket's list is compared with a new read, so switching must change the
			// cells on screen.
			Assert.NotEqual(first, Ticket(game));
			// Checked against the screen captured before the switch.
			Assert.Contains("PlayerInfo/Player_0", screen);
			// CubeIndex is a string, so the highest cube is compared as "90".
			Assert.Equal("90", Get<NumCubeScript>("NumCube_90").CubeIndex);
		}
	}

	[Fact]
	public void BallsAreCalledShownAndMarkedInTheNumberView()
	{
		using (Game game = new Game())
		{
			Play(game);
			game.Until(() => Drawn(game).Count >= 8);
			List<string> drawn = Drawn(game);
			Assert.Contains("[Audio] play number_" + drawn[0] + " volume 1", game.Output);
			string screen = game.Show();
			Assert.Contains(Get<dfLabel>("NowBallLabel").Text, drawn);
			// Multiline makes $ match at each line end; a line ending right after Bingo_n is a
			// ball node itself, not one of its child labels.
			Assert.Equal(6, Regex.Matches(screen, "BallPoolContent/Bingo_\\d+\\s*$", RegexOptions.Multiline).Count);
			// SwitchButton swaps the ball pool for the number grid, and a second click swaps back.
			game.Do("click SwitchButton", "wait 1");
			screen = game.Show();
			Assert.Contains("NumCube_90", screen);
			Assert.DoesNotContain("BallPools", screen);
			Assert.Equal("done", Get<NumCubeScript>("NumCube_" + drawn[0]).CubeState);
			Assert.Equal("now", Get<NumCubeScript>("NumCube_" + Get<dfLabel>("NowBallLabel").Text).CubeState);
			game.Do("click SwitchButton", "wait 1");
			Assert.DoesNotContain("NumCube_90", game.Show());
		}
	}

	[Fact]
	public void OnlyADrawnNumberIsMarked()
	{
		using (Game game = new Game())
		{
			Play(game, 2);
			string hit = null;
			// Waits up to 30 seconds for a number that is both on the shown ticket and already
			// called.
			game.Until(() => (hit = Ticket(game).Intersect(Drawn(game)).FirstOrDefault()) != null, 30);
			// Gives the call time to reach the ticket before the miss is picked.
			game.Do("wait 0.2");
			// First throws if every number on the ticket has been called.
			string miss = Ticket(game).Except(Drawn(game)).First();
			// Switching away and back redraws the ticket, so the marks must outlast a redraw.
			game.Do("click TicketNum_" + miss, "click TicketNum_" + hit, "click TicketSwitchButton", "click TicketSwitchButton");
			string screen = game.Show();
			Assert.Contains("TicketNum_" + hit + "  \"" + hit + "\"  sprite pic_hole", screen);
			// An unmarked cell's line ends right after the quoted number, with no sprite.
			Assert.Contains("TicketNum_" + miss + "  \"" + miss + "\"" + Environment.NewLine, screen);
		}
	}

	[Fact]
	public void AClaimThatHoldsIsPaidAndBroadcastOneThatDoesNotIsRefused()
	{
		using (Game game = new Game())
		{
			Play(game);
			// Right after the start no line can be complete, so the claim is refused.
			game.Do("click TopLine", "wait 0.5");
			Assert.Contains("AvatarMsgDescriptLabel  \"Ticket 1 has no Top Line.\"", game.Show());
			// A refused claim leaves its button enabled.
			Assert.DoesNotContain("(disabled)", game.Show());
			game.Do("wait 6.5", "click TopLine", "wait 0.5");	// the next message after one faded out is seen
			// Opacity 1 means the second message is fully shown and not left faded.
			Assert.Equal(1f, Get<dfLabel>("AvatarMsgNickLabel").Opacity);

			// Up to 40 seconds for five of the ticket's numbers to be called.
			game.Until(() => Ticket(game).Intersect(Drawn(game)).Count() >= 5, 40);
			game.Do("click EarlyFive", "wait 1");
			PlayTests.Sent(game, "gLottery [\"0\",\"EarlyFive\"]");
			string screen = game.Show();
			Assert.Contains("ClaimManager/EarlyFive  \"Early Five\"  (disabled)", screen);
			Assert.Contains("EarlyFiveClaim/PlusLabel  \"+$50\"", screen);
			Assert.Contains("EarlyFiveClaim/ClaimSprite", screen);
			Assert.Matches("BroadCastMsg\\(Clone\\)/Msg  \"Player\\d+ won Early Five!\"", screen);
			// Reads the chips from the server's user record, so the payout is checked beyond the
			// label.
			Assert.Equal(10550, Game.Server.FindUser(BaseCamp.Instance.UserID).Chips);
		}
	}

	[Fact]
	public void TwoClaimsWonTogetherBothAnimateAndTheRoundEnds()
	{
		using (Game game = new Game())
		{
			Play(game);
			List<string> cells = Ticket(game);
			string[] rows = { "TopLine", "MiddleLine", "BottomLine" };
			int row = -1;
			// Balls are called fast until 60 are out, then slowed so the round is still running
			// when the claims are clicked.
			Game.Server.BallSeconds = 0.05;
			game.Until(() =>
			{
				List<string> drawn = Drawn(game);
				if (drawn.Count >= 60) Game.Server.BallSeconds = 0.5;
				// Finds the first of the three runs of five cells that are all called, or -1; if
				// cells 5 to 9 are all called this gives 1, which is MiddleLine.
				row = Enumerable.Range(0, 3).FirstOrDefault(i => cells.Skip(i * 5).Take(5).All(drawn.Contains), -1);
				return row >= 0;
			}, 60);
			// A complete row also holds five called numbers, so Early Five and the row are claimed
			// in the same round.
			game.Do("click EarlyFive", "wait 0.5", "click " + rows[row], "wait 5");
			string screen = game.Show();
			Assert.Contains("EarlyFiveClaim/ClaimSprite", screen);
			Assert.Contains(rows[row] + "Claim/ClaimSprite", screen);
			// No coin nodes may remain once both claim animations have had five seconds.
			Assert.DoesNotContain("/coin", screen);
			Assert.DoesNotContain("Exception", game.Output);
			// Speeds the calls up to run the round out.
			Game.Server.BallSeconds = 0.02;
			game.UntilShown("ResultPanel/SecLabel", 30);
		}
	}

	[Fact]
	public void PressingAnAvatarShowsThatPlayer()
	{
		using (Game game = new Game())
		{
			PlayTests.Join(game, 2);
			// The join must have reached the server before the second user takes a seat.
			PlayTests.Sent(game, "conditionJoin");
			using TcpClient seat = Seat();
			// Seat's user is the last one the server made.
			User other = Game.Server.Users().Last();
			game.UntilShown("GamePanel/TicketIndexLabel");
			game.Do("press Player_0");
			string screen = game.Show();
			Assert.Contains("InfoPopPanel/NickName  \"" + BaseCamp.Instance.UserNickname + "\"", screen);
			Assert.Contains("InfoPopPanel/Level  \"Level:1\"", screen);
			Assert.Contains("InfoPopPanel/Money  \"Chips:10000\"", screen);
			Assert.Contains("InfoPopPanel/TickNum  \"Ticket Count:2\"", screen);
			Assert.Contains("InfoPopPanel/TopLine  \"\"  sprite pic_menu_01", screen);
			// The pop-up lasts only while the avatar is pressed.
			game.Do("release");
			Assert.DoesNotContain("InfoPopPanel", game.Show());
			// The second slot must first load the 7x7 photo that Seat uploaded.
			game.UntilShown("InfoScrollPanel/Player_1  texture 7x7");
			game.Do("press InfoScrollPanel/Player_1");
			screen = game.Show();
			Assert.Contains("InfoPopPanel/NickName  \"" + other.Nickname + "\"", screen);
			Assert.Contains("InfoPopPanel/Money  \"Chips:9500\"", screen);
			Assert.Contains("InfoPopPanel/TickNum  \"Ticket Count:1\"", screen);
			Assert.Contains("InfoPopPanel/PlayerImg  texture 7x7", screen);
			game.Do("release");
			Assert.DoesNotContain("InfoPopPanel", game.Show());
		}
	}

	[Fact]
	public void MyKeptPhotoAsTheLastPlayerReachesTheBroadcasts()
	{
		using (Game game = new Game())
		{
			game.Do("click FBLogin");
			game.Until(() => Application.loadedLevelName == "LobbyScene", 20);
			Game.Server.FindUser(BaseCamp.Instance.UserID).Photo = "http://127.0.0.1:" + Game.Server.Port + "/photos/me.png";
			game.Start();
			PlayTests.Press(game, "Ticket1", "Ticket Cost");
			// The 4x4 texture is the kept photo, already shown in the lobby.
			game.UntilShown("InfosButton/WebGraphPhoto  texture 4x4");
			// The server is given eight seconds of wait, so the extra seat can join before the
			// game starts.
			Game.Server.WaitSeconds = 8;
			using TcpClient seat = Seat();
			game.Do("click m_Confirm");
			game.UntilShown("GamePanel/TicketIndexLabel", 20);
			Game.Server.Send("gBrocastMsg", "[\"Me!\",\"1\"]");
			game.UntilShown("BroadCastMsg(Clone)/PlayerImage  texture 4x4");
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	[Fact]
	public void BroadcastsAreListed()
	{
		using (Game game = new Game())
		{
			Play(game);
			Game.Server.Send("gBrocastMsg", "[\"Lucky day!\",\"0\"]");
			game.UntilShown("Msg  \"Lucky day!\"");
			string screen = game.Show();
			// The round's first broadcast lists players, tickets and the Full House prize.
			Assert.Contains("BroadCastContent/BroadCastLabel(Clone)  \"1 players, 1 tickets: Full House pays $195!\"", screen);
			Assert.Contains("BroadCastContent/BroadCastMsg(Clone)/Msg  \"Lucky day!\"", screen);
			// The avatar sprite is taken from the player slot; if there is no match the group is
			// empty and the wait below matches any sprite.
			string avatar = System.Text.RegularExpressions.Regex.Match(screen, "Player_0/BasicSprite  (sprite \\w+)").Groups[1].Value;
			game.UntilShown("BroadCastMsg(Clone)/mBasicSprite  " + avatar, 10);
		}
	}

	[Fact]
	public void TheResultCountsDownAndGoesBackToTheLobby()
	{
		using (Game game = new Game())
		{
			Play(game);
			// Fast calls end the round within the 30-second wait.
			Game.Server.BallSeconds = 0.02;
			game.UntilShown("ResultPanel/SecLabel", 30);
			string screen = game.Show();
			Assert.Contains("SelfInfo/ResultLabel  \"You lost $500 chips.\"", screen);
			// At first the results have no back button; it is clicked only once the countdown
			// shows 7.
			Assert.DoesNotContain("BackLobbyBtn", screen);
			game.UntilShown("SecLabel  \"7\"");
			game.Do("click BackLobbyBtn");
			// Waits as well until GameMain is gone, so the game scene is fully left before the
			// chips are read.
			game.Until(() => Application.loadedLevelName == "LobbyScene" && GameObject.Find("GameMain") == null, 15);
			game.Do("wait 1");
			Assert.Equal(10500, BaseCamp.Instance.GameChips);
		}
	}

	[Fact]
	public void TheBackKeyLeavesTheGame()
	{
		using (Game game = new Game())
		{
			Play(game);
			// Slow calls keep the round going while Escape is retried.
			Game.Server.BallSeconds = 5;
			// a lobby pop-up left in the back queue takes the first Escape
			game.Until(() => game.Do("key Escape", "wait 0.2", "show").Contains("Are you sure that you want to leave game?"));
			game.Do("click m_Confirm");
			PlayTests.Sent(game, "gFinish");
			game.UntilShown("You lost $500 chips.");
			game.Until(() => Application.loadedLevelName == "LobbyScene", 20);
		}
	}

	[Fact]
	public void ARestartedClientComesBackToTheRound()
	{
		// A fixed PlayerPrefs file keeps the login across game.Start, which makes fresh objects
		// but keeps the prefs.
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".json");
		using (Game game = new Game(prefs))
		{
			Play(game);
			Game.Server.BallSeconds = 0.5;
			game.Until(() => Drawn(game).Count >= 3);
			// The count of messages received before the restart is handed to PlayTests.Sent
			// together with mRC_try.
			int sent = Game.Server.Received().Count;
			game.Start();
			game.Until(() => Application.loadedLevelName == "Login");
			game.Do("click FBLogin");
			game.UntilShown("GamePanel/TicketIndexLabel");
			PlayTests.Sent(game, "mRC_try", sent);
			Assert.Matches("BallPoolContent/Bingo_\\d+/BallNumLabel", game.Show());
			int before = Drawn(game).Count;
			// More than one new call after the return shows the round goes on for this client.
			game.Until(() => Drawn(game).Count > before + 1);
		}
	}

	[Fact]
	public void DebugConsoleAndVolumeBars()
	{
		using (Game game = new Game())
		{
			Play(game);
			// Shift and D open the debug panel; the typed text is added to its content followed by
			// <br>.
			game.Do("key LeftShift", "key D", "wait 0.1", "type Input hello", "click Send", "wait 0.1");
			Assert.Contains("DebugPanel/Content  \"hello<br>\"", game.Show());
			game.Do("click Clear");
			Assert.Contains("DebugPanel/Content  \"\"", game.Show());
			game.Do("click Close");
			Assert.DoesNotContain("DebugPanel", game.Show());

			// One click on each bar gives a volume of 0.5, and later number calls are logged at
			// that volume.
			game.Do("click VoiceBar", "click EffectBar");
			Assert.Equal(0.5f, SoundManager.Instance.GetSoundVolume(SoundTypeEnum.Voice));
			Assert.Equal(0.5f, SoundManager.Instance.GetSoundVolume(SoundTypeEnum.Effect));
			int from = game.Output.Length;
			game.Until(() => game.Output.Substring(from).Contains("[Audio] play number_"));
			Assert.Matches("play number_\\d+ volume 0.5", game.Output.Substring(from));
		}
	}

	[Fact]
	public void ALostConnectionGoesBackToLogin()
	{
		// The shared server's setting is put back to 15 in finally, even if the test fails.
		Game.Server.ReconnectMaxTime = 1;
		try
		{
			using (Game game = new Game())
			{
				Play(game);
				// Each session's RcKey is cleared before the drop, so the client ends at the
				// broken-connection message.
				foreach (Session s in Game.Server.Connected())
					s.RcKey = null;
				Game.Server.DropClients();
				game.UntilShown("Oops!! Connection Broken.");
				game.Do("click m_Confirm");
				game.Until(() => Application.loadedLevelName == "Login");
			}
		}
		finally { Game.Server.ReconnectMaxTime = 15; }
	}
}

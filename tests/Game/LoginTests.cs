/*
 * Login tests each create a Game in a using block, so it is disposed when the test ends. They
 * cover the launch screen, the back key, the hidden server selector, guest and social logins,
 * refused or failed logins and reconnection. Tests that inspect traffic take
 * Game.Server.Received().Count before an action and pass it to WaitFor. Tests that stop the server
 * or replace its Log put it back in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Diagnostics;
using System.IO;
using GameServerStandIn;
using Ixvirex.Networking;
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void LaunchSetsUpAdsAndAnalyticsAndShowsTheLoginScreen()
	{
		using (Game game = new Game())
		{
			Assert.Contains("[Ads] AdMediation SetupAdView", game.Output);
			Assert.Contains("[Ads] MAT MeasureSession", game.Output);
			Assert.Contains("[GA] screen Launcher_View", game.Output);
			Assert.Equal("Login", Application.loadedLevelName);
			string screen = game.Show();
			Assert.Contains("GuestLogin  \"Guest\"", screen);
			Assert.Contains("FBLogin  \"Facebook\"", screen);
			// the guest id label is empty before any guest login.
			Assert.Contains("GuestID  \"\"", screen);
			Assert.Contains("v" + Platform.AppVersion + "\"", screen);
		}
	}

	[Fact]
	public void BackKeyOnLoginAsksToLeaveAndOkQuits()
	{
		using (Game game = new Game())
		{
			game.Do("key Escape", "wait 0.2");
			Assert.Contains("Are you sure that you want to leave?", game.Show());
			game.Do("click m_Cancel", "wait 0.2");
			Assert.DoesNotContain("leave?", game.Show());

			game.Do("key Escape", "wait 0.2");
			Stopwatch watch = Stopwatch.StartNew();
			// the script confirms and then waits 20 s; finishing in under 10 s shows that confirm
			// quits instead of sitting out the wait.
			StandInPlayer.Run(new StringReader("click m_Confirm\nwait 20\n"));
			Assert.True(watch.Elapsed.TotalSeconds < 10);
		}
	}

	[Fact]
	public void HiddenButtonsOpenTheServerSelector()
	{
		using (Game game = new Game())
		{
			// one tap on each hidden button does not open the selector.
			game.Do("click TopHidden", "click BottomHidden", "wait 0.2");
			Assert.DoesNotContain("ServerList", game.Show());
			// after a 1.2 s wait, two taps on each open the selector and turn on debug mode.
			game.Do("wait 1.2", "click TopHidden", "click TopHidden", "click BottomHidden", "click BottomHidden", "wait 0.2");
			Assert.True(BaseCamp.Instance.IsDebugMode);
			game.Do("click tester2", "click LocationList/i");
			Assert.Contains("ServerLabel  \"tester2.i\"", game.Show());
			Assert.Equal("tester2", BaseCamp.Instance.Debug_ServerName);
			Assert.Equal("i", BaseCamp.Instance.Debug_ServerLocation);

			// a custom server is listed as typed but stored lowercase: "MyBox" becomes "mybox".
			game.Do("type CustomServer MyBox", "click Confirm", "wait 0.2");
			string screen = game.Show();
			Assert.Contains("ServerList/MyBox  \"MyBox\"", screen);
			Assert.Contains("ServerLabel  \"mybox.i\"", screen);
			Assert.Equal("mybox", BaseCamp.Instance.Debug_ServerName);
		}
	}

	[Fact]
	public void GuestLoginReachesTheLobbyAndKeepsTheUserId()
	{
		// a new prefs file means no guest id is known, so the relaunch below can only show the id
		// kept by this login.
		string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		using (Game game = new Game(prefs))
		{
			string screen = game.Do("click GuestLogin", "show");
			Assert.Contains("LoadingSprite/LoadingBar", screen);
			Assert.DoesNotContain("GuestLogin", screen);
			game.Until(() => Application.loadedLevelName == "LobbyScene");

			string received = string.Join("\n", Game.Server.Received());
			// (.|\n)* spans lines, so the four commands must arrive in this order, with anything
			// between them.
			Assert.Matches("connect_info(.|\n)*trial_login(.|\n)*session_status(.|\n)*mRC_try", received);
			User user = Game.Server.FindUser(BaseCamp.Instance.UserID);
			Assert.Equal(user.Nickname, BaseCamp.Instance.UserNickname);
			Assert.Equal(user.Chips, BaseCamp.Instance.GameChips);
			Assert.Equal(user.Level, BaseCamp.Instance.UserLevel);
			Assert.Equal(user.Exp, BaseCamp.Instance.UserExperience);
			// a second BaseCamp (as a scene's own would be) that is destroyed leaves the app's one
			BaseCamp live = BaseCamp.Instance;
			// destroying a second BaseCamp must leave Instance pointing at the live one.
			UnityEngine.Object.DestroyImmediate(new GameObject("SocketBaseCamp").AddComponent<BaseCamp>().gameObject);
			Assert.Same(live, BaseCamp.Instance);

			game.Start();
			Assert.Contains("GuestID  \"ID:" + user.Id + "\"", game.Show());
		}
	}

	[Fact]
	public void FacebookLoginSendsTheTokenAndLaterTheOldSessionKey()
	{
		using (Game game = new Game())
		{
			int from = Game.Server.Received().Count;
			game.Do("click FBLogin");
			game.Until(() => Application.loadedLevelName == "LobbyScene");
			string first = Game.Server.WaitFor("fb_connect", 5000, from);
			// the first login sends the token, the platform and null, since no old session key is
			// kept yet.
			Assert.Equal("[\"" + BaseCamp.Instance.FB_AccessToken + "\",\"Android\",null]", first.Substring("fb_connect ".Length));
			string user = BaseCamp.Instance.UserID;

			game.Start();
			from = Game.Server.Received().Count;
			game.Do("click FBLogin");
			game.Until(() => Application.loadedLevelName == "LobbyScene");
			// the second login ends with the session key kept from the first and keeps the same
			// user id.
			Assert.EndsWith("\"" + PlayerPrefs.GetString("FBOldSessionKey") + "\"]", Game.Server.WaitFor("fb_connect", 5000, from));
			Assert.Equal(user, BaseCamp.Instance.UserID);
		}
	}

	[Fact]
	public void ARefusedLoginAsksForTheNewVersionOrFails()
	{
		using (Game game = new Game())
		{
			// with "2" the server asks for an update. Confirming opens the store page once, and
			// the login screen returns.
			Game.Server.RefuseState = "2";
			game.Do("click GuestLogin");
			game.UntilShown("New version could be update!!");
			string after = game.Do("click m_Confirm", "wait 0.5");
			Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Platform.AppBundleID, after);
			// n occurrences split the text into n+1 parts, so this counts exactly one OpenURL.
			Assert.Equal(1, after.Split("OpenURL").Length - 1);
			game.UntilShown("GuestLogin");

			// with "0" the login fails and the login screen stays.
			Game.Server.RefuseState = "0";
			game.Do("click GuestLogin");
			game.UntilShown("Sorry! Login Fail");
			game.Do("click m_Confirm");
			game.UntilShown("GuestLogin");
			Assert.Equal("Login", Application.loadedLevelName);
		}
	}

	[Fact]
	public void WithNoServerTheConnectionBreaksAndANewLoginWorks()
	{
		using (Game game = new Game())
		{
			// the port is kept so the server comes back where the game connects, even if an assert
			// fails.
			int port = Game.Server.Port;
			Game.Server.Stop();
			try
			{
				game.Do("click GuestLogin");
				game.UntilShown("Oops!! Connection Broken.");
				game.Do("click m_Confirm");
				game.UntilShown("GuestLogin");
			}
			finally
			{
				Game.Server.Start(port);
			}
			// a login after the restart must succeed.
			game.GuestLogin();
		}
	}

	[Fact]
	public void TheDebugServerGivesTheServerList()
	{
		using (Game game = new Game())
		{
			ConcurrentQueue<string> log = new ConcurrentQueue<string>();
			Game.Server.Log = log.Enqueue;
			try
			{
				game.Do("click TopHidden", "click TopHidden", "click BottomHidden", "click BottomHidden", "wait 0.2", "click tester2", "click LocationList/i");
				game.GuestLogin();
			}
			finally
			{
				Game.Server.Log = line => { };
			}
			// the chosen server and location form the host of the request URL: "tester2" and "i".
			Assert.Contains(log, line => line.Contains("http://tester2.i.servers.example/big/mj.php"));
		}
	}

	[Fact]
	public void ADroppedClientReconnectsAndCommandsFlowAgain()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int from = Game.Server.Received().Count;
			// after the drop, the client must send a "!RCi " command and reach Connected. A
			// money_status pushed by the server must then update the chips.
			Game.Server.DropClients();
			game.Until(() => Game.Server.Received().Skip(from).Any(l => l.StartsWith("!RCi ")));
			game.Until(() => NetworkManager.Instance.ConnectionStatus == ConnectionState.Connected);
			Game.Server.Send("money_status", "[\"12345\"]");
			game.Until(() => BaseCamp.Instance.GameChips == 12345);
		}
	}
}

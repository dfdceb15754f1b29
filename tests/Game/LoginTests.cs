using System;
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
			StandInPlayer.Run(new StringReader("click m_Confirm\nwait 20\n"));
			Assert.True(watch.Elapsed.TotalSeconds < 10);
		}
	}

	[Fact]
	public void HiddenButtonsOpenTheServerSelector()
	{
		using (Game game = new Game())
		{
			game.Do("click TopHidden", "click BottomHidden", "wait 0.2");
			Assert.DoesNotContain("ServerList", game.Show());
			game.Do("wait 1.2", "click TopHidden", "click TopHidden", "click BottomHidden", "click BottomHidden", "wait 0.2");
			Assert.True(BaseCamp.Instance.IsDebugMode);
			game.Do("click tester2", "click LocationList/i");
			Assert.Contains("ServerLabel  \"tester2.i\"", game.Show());
			Assert.Equal("tester2", BaseCamp.Instance.Debug_ServerName);
			Assert.Equal("i", BaseCamp.Instance.Debug_ServerLocation);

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
		string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		using (Game game = new Game(prefs))
		{
			string screen = game.Do("click GuestLogin", "show");
			Assert.Contains("LoadingSprite/LoadingBar", screen);
			Assert.DoesNotContain("GuestLogin", screen);
			game.Until(() => Application.loadedLevelName == "LobbyScene");

			string received = string.Join("\n", Game.Server.Received());
			Assert.Matches("connect_info(.|\n)*trial_login(.|\n)*session_status(.|\n)*mRC_try", received);
			User user = Game.Server.FindUser(BaseCamp.Instance.UserID);
			Assert.Equal(user.Nickname, BaseCamp.Instance.UserNickname);
			Assert.Equal(user.Chips, BaseCamp.Instance.GameChips);
			Assert.Equal(user.Level, BaseCamp.Instance.UserLevel);
			Assert.Equal(user.Exp, BaseCamp.Instance.UserExperience);

			game.Start();
			Assert.Contains("GuestID  \"ID:" + user.Id + "\"", game.Show());
		}
	}
}

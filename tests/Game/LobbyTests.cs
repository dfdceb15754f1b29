/*
 * Lobby tests run the game through a shared Game harness against the test game server. Enter logs
 * in the one guest user after presetting its server record, and it notes how many commands the
 * server had received at that point. Sent then matches only commands that came later. Each test
 * clicks, types and waits through game.Do, reads the widget tree from game.Show, and checks server
 * records and PlayerPrefs. Dispose puts back the banner settings and the user's photo and wins
 * that the tests change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The lobby (issues 6 and 7). Every guest login of the run is the same user (the device id is this machine's).
public class LobbyTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new LobbyTests for each test, so only a static field carries the id from the
	/// first Enter to later tests.
	/// </summary>
	static string sGuest;	// the guest's user id, once it is known
	readonly Game game = new Game();
	User user;
	int mFrom;	// commands the server received before this test's step

	public LobbyTests()
	{
		// tests that need the big banner set this back to true before calling Enter.
		Game.Server.BigBanner = false;
	}

	public void Dispose()
	{
		// the banner flags and the user's photo and wins are reset so the next test starts from
		// the same server state; new int[6] gives six zeroed win counts.
		game.Dispose();
		GameServer s = Game.Server;
		s.BigBanner = true;
		s.BigBannerType = "0";
		if (user != null)
		{
			user.Photo = null;
			user.Wins = new int[6];
		}
	}

	// logs in with the pop-ups of entering switched off (unless set) and waits until the lobby's buttons work
	void Enter(Action<User> set = null)
	{
		// on the first Enter of the run, the first login only creates the guest user on the
		// server. game.Start then begins again, so the login below runs with the record already
		// preset.
		if (sGuest == null)
		{
			game.GuestLogin();
			sGuest = BaseCamp.Instance.UserID;
			game.Start();
		}
		user = Game.Server.FindUser(sGuest);
		// with the daily bonus taken and no ad count, neither bonus pop-up opens on entry; set
		// runs afterwards and can turn them back on, as the bonus tests do.
		user.DailyBonusTaken = true;
		user.AdCount = 0;
		if (set != null) set(user);
		// the count is taken before the login, so commands the login itself sends, such as
		// getLoginBonus, are found by Sent.
		mFrom = Game.Server.Received().Count;
		game.GuestLogin();
		game.Do("wait 1");
	}

	// the command with that key the server received since Enter (or Mark)
	string Sent(string key, int ms = 5000)
	{
		// returns null when nothing with that key arrives within ms, which the Assert.Null checks
		// with 100 ms rely on.
		return Game.Server.WaitFor(key, ms, mFrom);
	}

	void Mark()
	{
		// moves the start point to now, so a matching command sent earlier in the same test is no
		// longer found.
		mFrom = Game.Server.Received().Count;
	}

	static string Chips(int n)
	{
		// for example, 1234567 becomes "1,234,567"; the invariant culture keeps the comma
		// separator on any machine.
		return n.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// the HTTP requests the server gets while the action runs
	static List<string> ServerLog(Action action)
	{
		List<string> lines = new List<string>();
		// the callback and the copy below both lock the list, since the server may call Log while
		// the test thread reads it.
		Game.Server.Log = l => { if (l.StartsWith("http ")) lock (lines) lines.Add(l); };
		try { action(); }
		finally { Game.Server.Log = l => { }; }
		lock (lines) return new List<string>(lines);
	}

	// ---- issue 6 ----

	[Fact]
	public void LobbyShowsTheUserAndPlaysItsMusic()
	{
		Enter();
		string screen = game.Show();
		// the label is the nickname, a newline, then "LV. " and the level.
		Assert.Contains("InfosButton  \"" + user.Nickname + "\nLV. " + user.Level + "\"", screen);
		Assert.Contains("ChipsButton  \"" + Chips(user.Chips) + "\"", screen);
		Assert.Contains("InfosButton/EXPbar  value " + user.Exp + " of 0.." + user.NextExp, screen);
		// Avatar counts from 1, so Avatar 5 picks index 4, "f1".
		Assert.Contains("DefaultGraphPhoto  sprite " + new[] { "m1", "m2", "m3", "m4", "f1", "f2", "f3", "f4" }[user.Avatar - 1], screen);
		Assert.Contains("[Audio] play GameMix", game.Output);

		// the shine goes on from a point short of its corner by less than a step on each axis
		dfPanel target = new GameObject("Target").AddComponent<dfPanel>();
		target.Size = new Vector2(100, 50);
		dfPanel panel = new GameObject("Shine").AddComponent<dfPanel>();
		panel.RelativePosition = new Vector3(97.6f, -2.4f, 0);
		ShineEffect shine = panel.gameObject.AddComponent<ShineEffect>();
		shine.dfCornerTarget = target;
		shine.dfShineEffect = panel;
		shine.dfShineObject = new GameObject("Sprite").AddComponent<dfSprite>();
		// the wait only ends once y passes 10, so the shine must move on from where it starts.
		game.Until(() => panel.RelativePosition.y > 10, 5);

		// music, effects and voices muted last time stay muted
		foreach (string kind in new[] { "Music", "Effect", "Voice" })
			PlayerPrefs.SetInt(kind + "Mute", 1);
		// the game restarts and logs in again so the mute flags are read at start; the lobby
		// music, the ticket sound and the click sound must all play muted.
		game.Start();
		game.GuestLogin();
		game.Do("wait 1", "click Ticket1", "wait 0.3");
		Assert.Matches("play GameMix volume [0-9.]+ muted", game.Output);
		Assert.Matches("play play01ticket volume [0-9.]+ muted", game.Output);
		Assert.Matches("play lobbyclick2 volume [0-9.]+ muted", game.Output);
	}

	[Fact]
	public void DailyBonusPaysThePickedBoxThenTheNextPopUpOpens()
	{
		// both bonuses are due; the ad message ("1 chances") must appear only after the daily
		// bonus panel closes.
		Enter(u => { u.DailyBonusTaken = false; u.AdCount = 1; });
		int before = BaseCamp.Instance.GameChips;
		game.UntilShown("Gift_2");
		game.Do("click Gift_2");
		game.UntilShown("You earned daily bonus of " + Chips(Game.Server.DailyBonus) + " chips.");
		Assert.NotNull(Sent("getLoginBonus"));
		// before is read ahead of the click, so the button must show exactly one daily bonus more.
		Assert.Contains("ChipsButton  \"" + Chips(before + Game.Server.DailyBonus) + "\"", game.Show());
		game.Do("click DailyBonusPanel(Clone)/MainPanel/CloseButton", "wait 0.3");
		string screen = game.Show();
		Assert.DoesNotContain("DailyBonusPanel", screen);
		Assert.Contains("You took 1 chances to get free chips", screen);
	}

	[Fact]
	public void AdBonusOkCollectsTheChips()
	{
		Enter(u => u.AdCount = 2);
		// chips is the bonus for two ads; for example, an AdBonusChips of 500 gives 1000. The
		// message shows it unformatted, and the button shows it with Chips.
		int before = BaseCamp.Instance.GameChips, chips = 2 * Game.Server.AdBonusChips;
		game.UntilShown("You took 2 chances to get free chips and get " + chips + " chips in total!");
		game.Do("click m_Confirm");
		game.UntilShown("ChipsButton  \"" + Chips(before + chips) + "\"");
		Assert.NotNull(Sent("getADBonus"));
		// confirming also sets the server record's ad count to zero.
		Assert.Equal(0, user.AdCount);
	}

	[Fact]
	public void BigBannerLinkIsOpenedAndItsPictureKept()
	{
		Game.Server.BigBanner = true;
		Game.Server.BigBannerType = "7";
		Enter();
		// the banner counts as loaded once its 4x4 texture shows.
		game.UntilShown("BannerPanel/Banner  texture 4x4");
		// the relaunch at the end depends on this kept entry.
		Assert.True(PlayerPrefs.HasKey("BigBannerManager"));
		game.Do("click RankButton", "wait 0.3");
		Assert.Null(Sent("getLotteryRank", 100));	// the lobby waits for the pop-ups

		string output = game.Do("click Banner", "wait 1");
		Assert.Contains("OpenURL http://127.0.0.1:" + Game.Server.Port + "/promo", output);
		// the banner click is reported to the server with "1".
		Assert.NotNull(Sent("lobby_bigbanner_click [\"1\"]"));
		Assert.DoesNotContain("BigBannerPanel", game.Show());
		// the rank button is clicked again until getLotteryRank arrives. The lobby may still be
		// closing the banner, and a 0 ms Sent only checks what was already received.
		game.Until(() => game.Do("click RankButton", "wait 0.3") != null && Sent("getLotteryRank", 0) != null);

		List<string> log = ServerLog(() =>
		{
			game.Start();
			game.GuestLogin();
			game.UntilShown("BannerPanel/Banner  texture 4x4");
		});
		// no request for the banner picture on relaunch, so it was taken from what was kept.
		Assert.DoesNotContain(log, l => l.Contains("/banner/big.png"));
	}

	[Fact]
	public void BigBannerOfGetChipsOpensGetChips()
	{
		Game.Server.BigBanner = true;
		Game.Server.BigBannerType = "1";
		Enter();
		game.UntilShown("BannerPanel/Banner  texture 4x4");
		game.Do("click Banner", "wait 0.5");
		Assert.Contains("GetChipsPanel(Clone)/MainPanel/ChipsLabel", game.Show());
	}

	[Fact]
	public void InAppBannersTakeTurnsAndOpenTheirLink()
	{
		Enter();
		game.UntilShown("InAppBanner/BannerTexture  texture 4x4");
		string url = "OpenURL http://127.0.0.1:" + Game.Server.Port;
		Assert.Contains(url + "/offer1", game.Do("click InAppBanner"));
		game.Do("wait 5");
		Assert.Contains(url + "/offer2", game.Do("click InAppBanner"));
	}

	[Fact]
	public void NoticeButtonDoesWhatItsTypeSays()
	{
		Enter();
		// each case pairs a notice type with the panel its button must open; type "0" only has to
		// close the dialog.
		string[][] cases = { new[] { "0", "" }, new[] { "1", "GetChipsPanel(Clone)" }, new[] { "5", "GameSettingsPanel(Clone)" } };
		foreach (string[] c in cases)
		{
			// the third field is the dialog text and the fourth is the type that decides what the
			// button does.
			Game.Server.Send("notify", "[\"1\",\"Notice\",\"Hello " + c[0] + "\",\"" + c[0] + "\",\"\",\"Go\"]");
			game.UntilShown("DialogContent  \"Hello " + c[0] + "\"");
			game.Do("click [Notice]Dialog/MainPanel/Button1", "wait 1");
			string screen = game.Show();
			Assert.DoesNotContain("[Notice]Dialog", screen);
			if (c[1].Length > 0) Assert.Contains(c[1], screen);
		}
	}

	[Fact]
	public void BackKeyLogsOutAndANewLoginWorks()
	{
		// the daily bonus is due, so a pop-up is open when Escape is pressed.
		Enter(u => u.DailyBonusTaken = false);
		game.UntilShown("Gift_2");
		game.Do("key Escape", "wait 0.3");
		Assert.Contains("Are you sure that you want to logout?", game.Show());
		// only output after this point is searched for the ad shown on logout.
		int from = game.Output.Length;
		game.Do("click m_Confirm");
		game.Until(() => Application.loadedLevelName == "Login");
		Assert.Contains("[Ads] AdMediation ShowAd", game.Output.Substring(from));
		game.GuestLogin();
		Assert.Contains("InfosButton  \"" + user.Nickname, game.Show());
		// the daily bonus left open by the logout opens again and pays
		game.UntilShown("Gift_2");
		// the expected total is taken from the server record before the gift is clicked.
		int chips = user.Chips + Game.Server.DailyBonus;
		game.Do("click Gift_2");
		game.UntilShown("ChipsButton  \"" + Chips(chips) + "\"");
		game.UntilShown("You earned daily bonus");
		// opening the profile after closing the bonus shows the lobby still works after logging in
		// again.
		game.Do("click DailyBonusPanel(Clone)/MainPanel/CloseButton", "wait 0.3", "click InfosButton", "wait 0.5");
		Assert.Contains("InfosPanel", game.Show());
	}

	// ---- issue 7 ----

	[Fact]
	public void ProfileShowsTheUserAndEditPhotoUploadsThePhonesPicture()
	{
		Enter();
		game.Do("click InfosButton", "wait 0.5");
		string screen = game.Show();
		Assert.Contains("NickDataLabel  \"" + user.Nickname + "\"", screen);
		Assert.Contains("IDDataLabel  \"" + user.Id + "\"", screen);
		Assert.Contains("LVDataLabel  \"" + user.Level + "\"", screen);
		Assert.Contains("ChipsDataLabel  \"$" + Chips(user.Chips) + " Chips\"", screen);
		// the achievement shows the server's MaxPot, formatted like the chips.
		Assert.Contains("AchievementDataLabel  \"$" + Chips(Game.Server.MaxPot) + " Chips\"", screen);
		Assert.Contains("MainPanel/EXPbar  value " + user.Exp + " of 0.." + user.NextExp, screen);

		// no picture on the phone: no camera, and the gallery cancels
		string output = game.Do("click EditPhotoPanel", "wait 0.2");
		Assert.Contains("PhotoSelectProxyActivity", output);
		Assert.Contains("[GA] event LobbyEvent/Cancelled_Upload_Photo_byGallery", output);

		// with one: the choice answers "start" (the server holds the upload meanwhile), then the upload, and the profile button shows it
		game.Picture(3);
		System.Threading.ManualResetEventSlim upload = new System.Threading.ManualResetEventSlim();
		// the server calls Log while it handles the upload and blocks there for up to 10 s, so
		// "Uploading..." stays on screen long enough to be seen.
		Game.Server.Log = l => { if (l.Contains("upload_photo.php")) upload.Wait(10000); };
		try
		{
			game.Do("click EditPhotoPanel", "wait 0.2", "click TakePhoto", "wait 0.1");
			Assert.Contains("\"Uploading...\"", game.Show());
		}
		finally
		{
			// Log is cleared before the event is set, so no new request blocks, and the held
			// upload goes on even if the assert failed.
			Game.Server.Log = l => { };
			upload.Set();
		}
		game.UntilShown("Edit successful!");
		Assert.Contains("InfosButton/WebGraphPhoto  texture 3x3", game.Show());
		// the photo URL is kept locally under "photo_url_" plus the user id and must equal the
		// server's.
		Assert.Equal(user.Photo, PlayerPrefs.GetString("photo_url_" + user.Id));
		game.Do("click InfosPanel(Clone)/MainPanel/BackButton", "wait 0.5");
		Assert.DoesNotContain("InfosPanel", game.Show());

		// the same from Settings
		game.Picture(5);
		game.Do("click GameSettingButton", "wait 1", "click PhotoFields/FieldsButton", "wait 0.2", "click Gallery");
		game.UntilShown("InfosButton/WebGraphPhoto  texture 5x5");
		Assert.Contains("Edit successful!", game.Show());

		// another phone fetches it once from session_status's URL, then keeps it
		Environment.SetEnvironmentVariable("PLAYERPREFS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".json"));
		for (int i = 0; i < 2; i++)
		{
			List<string> log = ServerLog(() =>
			{
				game.Start();
				game.GuestLogin();
				game.UntilShown("InfosButton/WebGraphPhoto  texture 5x5");
			});
			// only the first pass (i is 0) must request the photo; the second must use the kept
			// copy.
			Assert.Equal(i == 0, log.Exists(l => l.Contains(user.Photo)));
		}
		// changed elsewhere, each new photo is fetched
		for (int i = 0; i < 2; i++)
		{
			// each pass gives the server a new URL, which the lobby must fetch; the result shows
			// as a 4x4 texture.
			user.Photo = "http://127.0.0.1:" + Game.Server.Port + "/photos/changed" + i + ".png";
			List<string> log = ServerLog(() =>
			{
				game.Start();
				game.GuestLogin();
				game.UntilShown("InfosButton/WebGraphPhoto  texture 4x4");
			});
			Assert.Contains(log, l => l.Contains(user.Photo));
		}
	}

	[Fact]
	public void SettingsEditsTheNicknameByItsRules()
	{
		Enter();
		game.Do("click GameSettingButton", "wait 1");
		// the current nickname is a duplicate, "Elevenchars" has 11 characters, and an empty name
		// is refused.
		string[][] cases = { new[] { user.Nickname, "Duplicate data is not allowed" }, new[] { "Elevenchars", "Nickname must be 10 char or less" }, new[] { "", "Nickname is required" } };
		foreach (string[] c in cases)
		{
			game.Do("type NicknameFields/ContentLabel " + c[0], "click NicknameFields/FieldsButton", "wait 0.1");
			Assert.Contains(c[1], game.Show());
		}
		// none of the refused names may reach the server.
		Assert.Null(Sent("set_user_data", 100));
		// a four-letter prefix plus the last two characters of the id makes six characters, within
		// the limit of 10.
		string name = "Asha" + user.Id.Substring(user.Id.Length - 2);
		game.Do("type NicknameFields/ContentLabel " + name, "click NicknameFields/FieldsButton");
		game.UntilShown("Edit successful!");
		Assert.Equal(name, user.Nickname);
		Assert.Contains("InfosButton  \"" + name + "\nLV.", game.Show());

		// the User ID field's button leads to the logout question.
		game.Do("click User IDFields/FieldsButton", "wait 0.2");
		Assert.Contains("Are you sure that you want to logout?", game.Show());
	}

	[Fact]
	public void SettingsGamePageSetsVolumesAndNotificationsAndReports()
	{
		Enter();
		game.Do("click GameSettingButton", "wait 1", "click GameTab", "wait 0.5");
		// the click on the music bar sets the volume to 0.5, and the relaunch at the end must keep
		// it.
		game.Do("click MusicControlBar", "click NotificationsOption/Checkbox", "wait 0.3");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal("allow_notification [\"1\"]", Sent("allow_notification"));
		Assert.True(user.AllowNotification);
		Assert.Contains("Checkbox  [ ] \"Version " + Platform.AppVersion + "\"", game.Show());

		string output = game.Do("click ReportTab", "wait 0.2");
		Assert.Contains("\"https://india.ixvirex.example/mobile/report_new.php?", output);
		// the report page's URL carries the session key and the device id.
		Assert.Contains("PSKEY=" + BaseCamp.Instance.SessionKey, output);
		Assert.Contains("device=" + Platform.DeviceUUID, output);
		game.Do("click GameSettingsPanel(Clone)/MainPanel/BackButton", "wait 0.5");
		Assert.DoesNotContain("GameSettingsPanel", game.Show());

		game.Start();
		game.GuestLogin();
		// after the relaunch the music starts at the saved 0.5.
		Assert.Contains("[Audio] play GameMix volume 0.5", game.Output);
	}

	[Fact]
	public void InviteCodeIsSentAndAGoodOnePays()
	{
		Enter();
		User friend = Game.Server.AddUser("Friend");
		game.Do("click InviteCodeButton");
		// a user's own code is "T" followed by its id; sending one's own code is refused below.
		game.UntilShown("MyCodeLabel  \"T" + user.Id + "\"");
		game.Do("type CodeTextbox T" + user.Id, "click SendButton");
		game.UntilShown("Exchange failed, please enter correct code");
		int before = user.Chips;
		// Mark makes sure the money_status found comes from the good code.
		Mark();
		game.Do("type CodeTextbox T" + friend.Id, "click SendButton");
		game.UntilShown("Sent successfully!");
		Assert.NotNull(Sent("money_status"));
		game.UntilShown("ChipsButton  \"" + Chips(before + Game.Server.InviteBonus) + "\"");
	}

	[Fact]
	public void FanPageOpensTheGamesPageAndAsksForTheChips()
	{
		Enter();
		string output = game.Do("click FanPageButton", "wait 0.5");
		Assert.Contains("android.content.Intent(\"android.intent.action.VIEW\"", output);
		Assert.NotNull(Sent("getFBLikeBonus"));
		// the fan page opens through an intent, the like bonus is requested, the page URL is
		// opened, and then the chips are refreshed.
		game.Until(() => game.Output.Contains("OpenURL " + BaseCamp.TAMBOLA_FB_URL));
		Assert.NotNull(Sent("money_status"));
	}

	[Fact]
	public void GetChipsStartsThePurchaseThatCreditsNothing()
	{
		Enter();
		int chips = user.Chips;
		string output = game.Do("click GetChipsButton", "wait 1");
		Assert.Contains("ChipsLabel  \"" + Chips(chips) + "\"", game.Show());
		// the purchase is started with the session key, the device id and an amount of 0.
		Assert.Contains("PurchaseLayout.startPurchase(\"http://billing.example/mobile/bill.php?\", \"\", \"" + BaseCamp.Instance.SessionKey + "\", \"" + Platform.DeviceUUID + "\", 0,", output);
		game.Do("wait 1", "click GetChipsPanel(Clone)/MainPanel/BackButton", "wait 0.5");
		Assert.DoesNotContain("GetChipsPanel", game.Show());
		// leaving Get Chips must not change the server's chips.
		Assert.Equal(chips, user.Chips);
	}

	[Fact]
	public void RanksListEachPrizesWinners()
	{
		// index 0 feeds the Hands Won list and index 5 the Full House list, checked below as 3 and
		// 1.
		Enter(u => { u.Wins[0] = 3; u.Wins[5] = 1; });
		game.Do("click RankButton");
		game.UntilShown("TitleWonLabel  \"Hands Won\"");
		string screen = game.Show();
		Assert.Contains("WeeklyRankItem/nickNameLabel  \"" + user.Nickname + "\"", screen);
		Assert.Contains("WeeklyRankItem/scoreLabel  \"3\"", screen);
		Assert.Contains("WeeklyRankItem/defaultPhotoSprite  sprite ", screen);
		game.Do("click FullHouseButton", "wait 1");
		Assert.Contains("WeeklyRankItem/scoreLabel  \"1\"", game.Show());
		game.Do("click RankPanel(Clone)/MainPanel/BackButton", "wait 0.5");
		Assert.DoesNotContain("RankPanel", game.Show());
	}

	[Fact]
	public void RanksWithoutWinnersOpenEmptyAndTheLobbyGoesOn()
	{
		// with every user's wins at zero, the rank lists have no rows.
		foreach (User u in Game.Server.Users())
			u.Wins = new int[6];
		Enter();
		game.Do("click RankButton");
		game.UntilShown("TitleWonLabel  \"Hands Won\"");
		Assert.DoesNotContain("WeeklyRankItem", game.Show());
		game.Do("click RankPanel(Clone)/MainPanel/BackButton", "wait 0.5", "click Ticket1", "wait 0.5");
		// the lobby still opens a ticket after the empty ranks.
		Assert.Contains("Ticket Cost", game.Show());
	}

	[Fact]
	public void InviteFriendsInitialisesFacebookAndSendsTheInvite()
	{
		Enter();
		string output = game.Do("click MiddlePanel/Invite", "wait 0.3");
		Assert.Contains("[FB] Init", output);
		Assert.Contains("[FB] AppRequest \"Hello!! My FaceBook Friends!\"", output);
	}
}

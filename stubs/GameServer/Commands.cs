// Stand-in for the company's game server: the users it keeps in memory and the answer to each command.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public class User
	{
		public string Id, Nickname, Title = "Beginner", SessionKey, FbSession;
		public int Chips, Level = 1, Exp, CurrentExp, NextExp = 100, Avatar, AdCount, ScratchCards;
		public bool DailyBonusTaken;
	}

	public partial class GameServer
	{
		public int StartChips = 10000;
		public int DailyBonus = 1000;
		public int AdBonusCount;	// chances of free chips a new user has (the AD SDK stand-in never credits any)
		public int AdBonusChips = 500;
		public int AdBonusLimit = 5;
		public int StartScratchCards;
		public int MaxPot = 50000;
		public bool BigBanner = true;
		public bool LobbyBanner = true;
		public bool LoadingAd = true;

		private readonly List<User> mUsers = new List<User>();
		private readonly Dictionary<string, User> mByDevice = new Dictionary<string, User>();
		private readonly Dictionary<string, User> mByFacebook = new Dictionary<string, User>();
		private readonly Dictionary<string, User> mBySession = new Dictionary<string, User>();
		private int mNextUserId = 10001;

		public List<User> Users()
		{
			lock (mLock) return new List<User>(mUsers);
		}

		public User FindUser(string id)
		{
			lock (mLock) return mUsers.FirstOrDefault(u => u.Id == id);
		}

		private void RegisterCommands()
		{
			mHandlers["connect_info"] = OnConnectInfo;
			mHandlers["trial_login"] = OnTrialLogin;
			mHandlers["fb_connect"] = OnFbConnect;
			mHandlers["set_session"] = OnSetSession;
			mHandlers["session_status"] = OnSessionStatus;
			mHandlers["mRC_try"] = (s, a) => Reply(s, "mRC_nothing");
			mHandlers["lobby_loading_ad"] = OnLoadingAd;
			mHandlers["lobby_bigbanner"] = OnBigBanner;
			mHandlers["lobby_bigbanner_click"] = (s, a) => { };
			mHandlers["lobby_banner"] = OnLobbyBanner;
			mHandlers["checkLoginBonus"] = OnCheckLoginBonus;
			mHandlers["getLoginBonus"] = OnGetLoginBonus;
			mHandlers["checkADBonus"] = OnCheckADBonus;
			mHandlers["getADBonus"] = OnGetADBonus;
			mHandlers["money_status"] = OnMoneyStatus;
			mHandlers["scratchCardNum"] = OnScratchCardNum;
		}

		private User NewUser(string prefix)
		{
			User u = new User();
			u.Id = (mNextUserId++).ToString();
			u.Nickname = prefix + u.Id;
			u.Chips = StartChips;
			u.Avatar = int.Parse(u.Id) % 8 + 1;
			u.AdCount = AdBonusCount;
			u.ScratchCards = StartScratchCards;
			mUsers.Add(u);
			Log("new user " + u.Id + " " + u.Nickname);
			return u;
		}

		private string NewSession(User u)
		{
			u.SessionKey = Guid.NewGuid().ToString("N");
			mBySession[u.SessionKey] = u;
			return u.SessionKey;
		}

		private string PhotoUrl(User u)
		{
			return "http://" + Host + ":" + Port + "/default_pic/x-" + u.Avatar + ".png";
		}

		private bool Refused(Session s, string key)
		{
			if (string.IsNullOrEmpty(RefuseState) || RefuseState == "1") return false;
			Reply(s, key, Arr(RefuseState));
			return true;
		}

		// [DeviceUUID, AppVersion, BundleID, DeviceType, RegistrationId, Enc, Language, DeviceModel, NotificationId]
		private void OnConnectInfo(Session s, string[] a)
		{
			s.Device = Arg(a, 0) ?? "";
			Reply(s, "connect_info", Arr("1"));
		}

		// [DeviceType]: the device is the one connect_info named.
		private void OnTrialLogin(Session s, string[] a)
		{
			if (Refused(s, "trial_login")) return;
			string device = s.Device ?? "";
			User u;
			if (!mByDevice.TryGetValue(device, out u)) mByDevice[device] = u = NewUser("Guest");
			s.User = u;
			Reply(s, "trial_login", Arr("1", NewSession(u), u.Id));
		}

		// [access token, DeviceType, old fb session key or null]: the old key finds the user, else the token.
		private void OnFbConnect(Session s, string[] a)
		{
			if (Refused(s, "fb_connect")) return;
			string token = Arg(a, 0) ?? "", old = Arg(a, 2);
			User u;
			if ((string.IsNullOrEmpty(old) || !mByFacebook.TryGetValue(old, out u)) && !mByFacebook.TryGetValue(token, out u))
			{
				u = NewUser("Player");
				u.FbSession = "fb" + Guid.NewGuid().ToString("N");
				mByFacebook[u.FbSession] = u;
			}
			mByFacebook[token] = u;
			s.User = u;
			Reply(s, "fb_connect", Arr("1", NewSession(u), u.FbSession));
		}

		// [session key] from a client that logged in before (back from a game): [0] when unknown.
		private void OnSetSession(Session s, string[] a)
		{
			User u;
			if (Arg(a, 0) == null || !mBySession.TryGetValue(Arg(a, 0), out u))
			{
				Reply(s, "set_session", "[0]");
				return;
			}
			s.User = u;
			Reply(s, "set_session", Arr("1"));
		}

		private void OnSessionStatus(Session s, string[] a)
		{
			User u = s.User;
			if (u == null)
			{
				Log("session_status before login (ignored)");
				return;
			}
			object[] st = Enumerable.Repeat((object) "0", 28).ToArray();
			st[0] = u.Id;
			st[1] = u.Nickname;
			st[2] = u.FbSession ?? "";
			st[3] = u.Chips;
			st[6] = u.Exp;
			st[7] = u.Level;
			st[8] = u.Title;
			st[11] = PhotoUrl(u);
			st[12] = u.CurrentExp;
			st[13] = u.NextExp;
			st[21] = new object[] { MaxPot };
			st[27] = new Dictionary<string, object> { { "virgin", new Dictionary<string, object> { { "tambola_tickets", "0" } } } };
			Reply(s, "session_status", Arr(st));
		}

		private void OnLoadingAd(Session s, string[] a)
		{
			Reply(s, "lobby_loading_ad", LoadingAd ? Arr("1", "http://" + Host + ":" + Port + "/ad/loading.png") : Arr("0"));
		}

		// [id, imageURL, type, linkURL, message]; type "0": a click only closes it. No answer when switched off.
		private void OnBigBanner(Session s, string[] a)
		{
			if (BigBanner)
				Reply(s, "lobby_bigbanner", Arr("1", "http://" + Host + ":" + Port + "/banner/big.png", "0", "", "Welcome to Bollywood Tambola!"));
		}

		private void OnLobbyBanner(Session s, string[] a)
		{
			Reply(s, "lobby_banner", LobbyBanner ? Arr(new object[] { new object[] { "http://" + Host + ":" + Port + "/banner/inapp1.png", "http://" + Host + ":" + Port + "/" } }) : "[]");
		}

		private void OnCheckLoginBonus(Session s, string[] a)
		{
			if (s.User != null) Reply(s, "checkLoginBonus", Arr(s.User.DailyBonusTaken ? "0" : "1"));
		}

		private void OnGetLoginBonus(Session s, string[] a)
		{
			User u = s.User;
			if (u == null) return;
			int award = u.DailyBonusTaken ? 0 : DailyBonus;
			u.DailyBonusTaken = true;
			u.Chips += award;
			Reply(s, "getLoginBonus", Arr(award));
		}

		// [chances taken, chips they earned, daily limit]
		private void OnCheckADBonus(Session s, string[] a)
		{
			if (s.User != null) Reply(s, "checkADBonus", Arr(s.User.AdCount, s.User.AdCount * AdBonusChips, AdBonusLimit));
		}

		// [chances, chips credited now]
		private void OnGetADBonus(Session s, string[] a)
		{
			User u = s.User;
			if (u == null) return;
			int count = u.AdCount, chips = count * AdBonusChips;
			u.AdCount = 0;
			u.Chips += chips;
			Reply(s, "getADBonus", Arr(count, chips));
		}

		private void OnMoneyStatus(Session s, string[] a)
		{
			if (s.User != null) Reply(s, "money_status", Arr(s.User.Chips));
		}

		private void OnScratchCardNum(Session s, string[] a)
		{
			if (s.User != null) Reply(s, "scratchCardNum", Arr(s.User.ScratchCards));
		}
	}
}

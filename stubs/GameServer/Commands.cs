// Stand-in for the company's game server: the users it keeps in memory and the answer to each command.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public partial class User
	{
		public string Id, Nickname, Title = "Beginner", SessionKey, FbSession;
		public string Photo;	// an uploaded photo's URL; null: the default avatar
		public int Chips, Level = 1, Exp, CurrentExp, NextExp = 100, Avatar, AdCount, ScratchCards;
		public bool DailyBonusTaken, FanPageLiked, AllowNotification = true;
		public string InvitedBy;	// the invite code this user entered
		public int[] Wins = new int[6];	// prizes claimed, in the order of PRIZES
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
		public string BigBannerType = "0";	// 1 get chips, 3 play now, 5 settings, 7 a link
		public string NoticeType;	// a notice sent on entering the lobby: 0 close, 1 get chips, 3 play now, 5 settings; null: none
		public int InviteBonus = 2000;
		public int FanPageBonus = 1000;
		public int StartWins;	// Early Five wins a new user has, for the ranks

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
			mHandlers["set_user_data"] = OnSetUserData;
			mHandlers["allow_notification"] = OnAllowNotification;
			mHandlers["invite_me"] = OnInviteMe;
			mHandlers["invite_enter"] = OnInviteEnter;
			mHandlers["getFBLikeBonus"] = OnFBLikeBonus;
			mHandlers["getLotteryRank"] = OnLotteryRank;
			mHandlers["scratchCardNum"] = OnScratchCardNum;
			mHandlers["scratchCardStatus"] = OnScratchCardStatus;
			mHandlers["getScratchCard"] = OnGetScratchCard;
			mHandlers["scratchedCard"] = OnScratchedCard;
			RegisterRoundCommands();
		}

		// a user that logged in from another device, e.g. a friend whose invite code is entered
		public User AddUser(string prefix)
		{
			lock (mLock) return NewUser(prefix);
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
			u.Wins[0] = StartWins;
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
			return u.Photo ?? "http://" + Host + ":" + Port + "/default_pic/x-" + u.Avatar + ".png";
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
			st[27] = new Dictionary<string, object> { { "virgin", new Dictionary<string, object> { { "tambola_tickets", FirstTickets(u) } } } };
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
				Reply(s, "lobby_bigbanner", Arr("1", "http://" + Host + ":" + Port + "/banner/big.png", BigBannerType, "http://" + Host + ":" + Port + "/promo", "Welcome to Bollywood Tambola!"));
		}

		// [[imageURL, linkURL], ...]
		private void OnLobbyBanner(Session s, string[] a)
		{
			string url = "http://" + Host + ":" + Port;
			Reply(s, "lobby_banner", LobbyBanner ? Arr(new object[] { new object[] { url + "/banner/inapp1.png", url + "/offer1" }, new object[] { url + "/banner/inapp2.png", url + "/offer2" } }) : "[]");
		}

		// the lobby's first question; the notice, if any, comes after it as [id, title, text, type, "", button]
		private void OnCheckLoginBonus(Session s, string[] a)
		{
			if (s.User == null) return;
			Reply(s, "checkLoginBonus", Arr(s.User.DailyBonusTaken ? "0" : "1"));
			if (NoticeType != null) Reply(s, "notify", Arr("1", "Notice", "Bonus chips are waiting for you!", NoticeType, "", "OK"));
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

		// [null, null, nickname, null, ...]: the fields given are changed
		private void OnSetUserData(Session s, string[] a)
		{
			if (s.User == null) return;
			if (Arg(a, 2) != null) s.User.Nickname = Arg(a, 2);
			Reply(s, "set_user_data", Arr("1"));
		}

		// ["1"] allow, ["0"] not; answered with the raw [1] or [0] the client compares
		private void OnAllowNotification(Session s, string[] a)
		{
			if (s.User == null) return;
			s.User.AllowNotification = Arg(a, 0) == "1";
			Reply(s, "allow_notification", s.User.AllowNotification ? "[1]" : "[0]");
		}

		private static string InviteCode(User u)
		{
			return "T" + u.Id;
		}

		// [my invite code, "1" while the user may still enter a friend's code]
		private void OnInviteMe(Session s, string[] a)
		{
			if (s.User != null) Reply(s, "invite_me", Arr(InviteCode(s.User), s.User.InvitedBy == null ? "1" : "0"));
		}

		// [code]: another user's code, once, credits InviteBonus; [1] or [0]
		private void OnInviteEnter(Session s, string[] a)
		{
			User u = s.User;
			if (u == null) return;
			string code = (Arg(a, 0) ?? "").Trim().ToUpperInvariant();
			bool ok = u.InvitedBy == null && code != InviteCode(u) && mUsers.Any(x => InviteCode(x) == code);
			if (ok)
			{
				u.InvitedBy = code;
				u.Chips += InviteBonus;
			}
			Reply(s, "invite_enter", ok ? "[1]" : "[0]");
		}

		// liking the fan page pays FanPageBonus once: [chips credited]
		private void OnFBLikeBonus(Session s, string[] a)
		{
			User u = s.User;
			if (u == null) return;
			int bonus = u.FanPageLiked ? 0 : FanPageBonus;
			u.FanPageLiked = true;
			u.Chips += bonus;
			Reply(s, "getFBLikeBonus", Arr(bonus));
		}

		// each prize's winners, most wins first: {"EarlyFive": [[id, name, times, photoURL], ...], ...}; an empty list where nobody won yet
		private void OnLotteryRank(Session s, string[] a)
		{
			Dictionary<string, object> rank = new Dictionary<string, object>();
			for (int i = 0; i < PRIZES.Length; i++)
				rank[PRIZES[i]] = Strings(mUsers.Where(u => u.Wins[i] > 0).OrderByDescending(u => u.Wins[i]).Take(20)
					.Select(u => (object) new object[] { u.Id, u.Nickname, u.Wins[i], PhotoUrl(u) }).ToArray());
			Reply(s, "getLotteryRank", System.Text.Json.JsonSerializer.Serialize(rank, JSON));
		}
	}
}

// Stand-in for the company's game server: joining a table, the queue and the round (tickets, balls, claims, the end).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GameServerStandIn
{
	public class Player
	{
		public User User;
		public Session Session;
		public List<int[]> Tickets = new List<int[]>();	// 27 cells, 0 empty
		public string[] Claims = Enumerable.Repeat("0", 6).ToArray();
		public int Paid, ChipsAfter;
		public bool Ready, Left, FirstGame;	// FirstGame: joined by the first game's tickets, with no queue panel
	}

	public class Round
	{
		public int Cost;
		public DateTime StartAt;
		public bool Running, Over;
		public int[] Prizes = new int[6];
		public readonly List<Player> Players = new List<Player>();
		public readonly List<int> Balls = new List<int>();
		public readonly int[] Winners = { -1, -1, -1, -1, -1, -1 };
	}

	public partial class GameServer
	{
		public double WaitSeconds = 10;	// the queue waits this long for more players
		public double BallSeconds = 5;	// between two balls
		public int FirstGameTickets;	// tickets a new user's first game starts with at once (0: none)

		private static readonly string[] PRIZES = { "EarlyFive", "TopLine", "MiddleLine", "BottomLine", "FourCorner", "FullHouse" };
		private static readonly string[] PRIZE_NAMES = { "Early Five", "Top Line", "Middle Line", "Bottom Line", "Four Corners", "Full House" };
		private readonly List<Round> mRounds = new List<Round>();
		private readonly HashSet<User> mPlayed = new HashSet<User>();
		private readonly Random mRandom = new Random();

		private void RegisterRoundCommands()
		{
			mHandlers["go_lobby"] = OnGoLobby;
			mHandlers["conditionJoin"] = OnConditionJoin;
			mHandlers["joinAbort"] = (s, a) => Leave(s, false);
			mHandlers["gReady"] = OnGReady;
			mHandlers["gLottery"] = OnGLottery;
			mHandlers["gFinish"] = (s, a) => Leave(s, true);
			mHandlers["mRC_try"] = OnRcTry;
		}

		// Ends every round at once: the next join starts at an empty table.
		public void EndRounds()
		{
			lock (mLock)
			{
				foreach (Round r in mRounds)
					r.Over = true;
				mRounds.Clear();
			}
		}

		private string FirstTickets(User u)
		{
			return (mPlayed.Contains(u) ? 0 : FirstGameTickets).ToString();
		}

		private Player Find(User u, out Round round)
		{
			foreach (Round r in mRounds)
				foreach (Player p in r.Players)
					if (p.User == u && !p.Left) { round = r; return p; }
			round = null;
			return null;
		}

		// ["0", ticket cost, "1"]: refused when the chips don't pay one ticket; a queued user is put back in the queue.
		private void OnGoLobby(Session s, string[] a)
		{
			User u = s.User;
			int cost;
			if (u == null || !int.TryParse(Arg(a, 1), out cost)) return;
			Round r;
			Player p = Find(u, out r);
			if (p != null && !r.Running)
			{
				p.Session = s;
				Queued(r, p);
			}
			else if (u.Chips < cost)
				Reply(s, "go_lobby", Arr("0", "You don't have enough chips to join this table."));
			else	// pairing takes the real server a moment; the client's lobby is still loading meanwhile
				System.Threading.Tasks.Task.Delay(300).ContinueWith(t => Reply(s, "lobbyOLEH"));
		}

		// [tickets, ticket cost]: pays the tickets and deals them at the table of that cost that is still waiting.
		private void OnConditionJoin(Session s, string[] a)
		{
			User u = s.User;
			int tickets, cost;
			if (u == null || !int.TryParse(Arg(a, 0), out tickets) || !int.TryParse(Arg(a, 1), out cost)) return;
			Round r;
			Player p = Find(u, out r);
			if (p == null)
			{
				tickets = Math.Max(1, Math.Min(tickets, u.Chips / Math.Max(cost, 1)));
				r = mRounds.FirstOrDefault(x => !x.Running && x.Cost == cost);
				if (r == null)
				{
					r = new Round { Cost = cost, StartAt = DateTime.Now.AddSeconds(WaitSeconds) };
					mRounds.Add(r);
					Round started = r;
					new Thread(() => Play(started)) { IsBackground = true }.Start();
				}
				p = new Player { User = u, Paid = tickets * cost, FirstGame = FirstTickets(u) != "0" };
				for (int i = 0; i < tickets; i++) p.Tickets.Add(Ticket());
				u.Chips -= p.Paid;
				p.ChipsAfter = u.Chips;
				mPlayed.Add(u);
				ScratchRoundPlayed(u);
				r.Players.Add(p);
			}
			p.Session = s;
			if (!r.Running) Queued(r, p);
		}

		// conditionJoin [seconds to the start] to the player, sJS2 [tickets at the table, ticket cost] to the queue
		// (a first game's player has no queue panel)
		private void Queued(Round r, Player p)
		{
			Reply(p.Session, "conditionJoin", Arr(Math.Max(0, (int) Math.Ceiling((r.StartAt - DateTime.Now).TotalSeconds))));
			foreach (Player q in r.Players.Where(x => !x.Left && !x.FirstGame))
				Reply(q.Session, "sJS2", Arr(r.Players.Where(x => !x.Left).Sum(x => x.Tickets.Count), r.Cost));
		}

		private void Play(Round r)
		{
			Thread.Sleep(TimeSpan.FromSeconds(WaitSeconds));
			lock (mLock)
			{
				List<Player> live = r.Players.Where(p => !p.Left).ToList();
				if (live.Count == 0 || r.Over)
				{
					mRounds.Remove(r);
					return;
				}
				int pot = live.Sum(p => p.Paid);
				r.Prizes = new[] { pot / 10, pot * 12 / 100, pot * 12 / 100, pot * 12 / 100, pot * 15 / 100, pot * 39 / 100 };
				r.Running = true;
				foreach (Player p in live)
					Reply(p.Session, "gReady");
			}
			List<int> bag;
			lock (mLock) bag = Enumerable.Range(1, 90).OrderBy(x => mRandom.Next()).ToList();
			foreach (int ball in bag)
			{
				Thread.Sleep(TimeSpan.FromSeconds(BallSeconds));
				lock (mLock)
				{
					if (r.Over) return;
					r.Balls.Add(ball);
					foreach (Player p in r.Players.Where(x => x.Ready && !x.Left))
						Reply(p.Session, "gDrawBall", Arr(ball));
				}
			}
			Thread.Sleep(TimeSpan.FromSeconds(BallSeconds));
			lock (mLock)
				if (!r.Over) Finish(r);
		}

		private object[] PlayerInfo(Player p)
		{
			User u = p.User;
			return new object[] { u.Id, u.Nickname, PhotoUrl(u), u.Level, u.Chips, p.Tickets.Count, p.Claims };
		}

		// ["1"]: the player's scene is ready; gInit with the round so far, and the table told in the broadcasts.
		private void OnGReady(Session s, string[] a)
		{
			Round r;
			Player p = Find(s.User, out r);
			if (p == null || !r.Running) return;
			p.Session = s;
			p.Ready = true;
			int tickets = r.Players.Sum(x => x.Tickets.Count);
			Reply(s, "gInit", Arr(r.Players.Select(PlayerInfo).ToArray(), r.Players.IndexOf(p),
				new object[] { r.Players.Count, tickets, r.Cost, r.Prizes[5], r.Prizes[4], r.Prizes[0], r.Prizes[1] },
				p.Tickets.Select(t => t.Cast<object>().ToArray()).ToArray(), BallSeconds, r.Balls.Cast<object>().ToArray(), r.Winners.Cast<object>().ToArray()));
			Reply(s, "gBrocastMsg", Arr(r.Players.Count + " players, " + tickets + " tickets: Full House pays $" + r.Prizes[5] + "!"));
		}

		// [ticket, prize]: checked against the balls drawn; a valid claim is paid and told to every player.
		private void OnGLottery(Session s, string[] a)
		{
			Round r;
			Player p = Find(s.User, out r);
			int ticket, prize = Array.IndexOf(PRIZES, Arg(a, 1));
			if (p == null || !r.Running || r.Over || !int.TryParse(Arg(a, 0), out ticket) || ticket < 0 || ticket >= p.Tickets.Count || prize < 0) return;
			if (r.Winners[prize] >= 0 || !Holds(p.Tickets[ticket], prize, r.Balls))
			{
				Reply(s, "gLottery", Arr("0", ticket, PRIZES[prize]));
				return;
			}
			int pos = r.Players.IndexOf(p);
			r.Winners[prize] = pos;
			p.Claims[prize] = "1";
			p.User.Chips += r.Prizes[prize];
			p.User.Wins[prize]++;
			Reply(s, "gLottery", Arr("1", ticket, PRIZES[prize]));
			foreach (Player q in r.Players.Where(x => x.Ready && !x.Left))
				Reply(q.Session, "gLotteryState", Arr(pos, PRIZES[prize], p.Claims));
			if (prize == 5) Finish(r);
		}

		private static bool Holds(int[] ticket, int prize, List<int> balls)
		{
			Func<int, int, bool> row = (from, count) => ticket.Skip(from).Take(count).Where(n => n > 0).All(balls.Contains);
			int[] corners = { Array.Find(ticket.Take(9).ToArray(), n => n > 0), ticket.Take(9).Last(n => n > 0), Array.Find(ticket.Skip(18).ToArray(), n => n > 0), ticket.Skip(18).Last(n => n > 0) };
			switch (prize)
			{
				case 0: return ticket.Count(n => n > 0 && balls.Contains(n)) >= 5;
				case 1: case 2: case 3: return row((prize - 1) * 9, 9);
				case 4: return corners.All(balls.Contains);
				default: return row(0, 27);
			}
		}

		// joinAbort (queued: refunded) or gFinish (playing: the round ends for this player).
		private void Leave(Session s, bool finish)
		{
			Round r;
			Player p = Find(s.User, out r);
			if (p == null) return;
			p.Left = true;
			if (!r.Running)
			{
				p.User.Chips += p.Paid;
				return;
			}
			if (finish) Reply(s, "gFinish", FinishArgs(r, p));
			foreach (Player q in r.Players.Where(x => x.Ready && !x.Left))
				Reply(q.Session, "gBrocastMsg", Arr(p.User.Nickname + " left the game.", r.Players.IndexOf(p)));
			if (r.Players.All(x => x.Left)) Finish(r);
		}

		// gFinish [selfPos, [chips after paying the tickets, chips now, tickets' cost], [six winners' pos or "-1"]]
		private string FinishArgs(Round r, Player p)
		{
			return Arr(r.Players.IndexOf(p), new object[] { p.ChipsAfter, p.User.Chips, p.Paid }, r.Winners.Cast<object>().ToArray());
		}

		private void Finish(Round r)
		{
			r.Over = true;
			mRounds.Remove(r);
			foreach (Player p in r.Players.Where(x => !x.Left))
				Reply(p.Session, "gFinish", FinishArgs(r, p));
		}

		// A queued player whose connection closed has left the table, refunded at once; a reconnect puts it back.
		private void LeaveQueue(Session s)
		{
			Round r = null;
			Player p = s.User == null ? null : Find(s.User, out r);
			if (p == null || p.Session != s || r.Running) return;
			Leave(s, false);
			s.Queued = p;
		}

		private void BackToQueue(Session s)
		{
			Player p = s.Queued;
			s.Queued = null;
			if (p == null || !p.Left || !mRounds.Any(r => !r.Running && r.Players.Contains(p))) return;
			p.Left = false;
			p.User.Chips -= p.Paid;
		}

		// A user back in a running round gets mRC_begin and mRC_ok; one still queued is taken out and refunded.
		private void OnRcTry(Session s, string[] a)
		{
			Round r;
			Player p = Find(s.User, out r);
			if (p != null && r.Running)
			{
				p.Session = s;
				p.Ready = false;
				Reply(s, "mRC_begin");
				Reply(s, "mRC_ok");
				return;
			}
			if (p != null) Leave(s, false);
			Reply(s, "mRC_nothing");
		}

		// A standard ticket: 3 rows of 9 columns, 5 numbers a row, every column used, column c holding 10c..10c+9
		// (the first 1-9, the last 80-90), each column's numbers rising downwards.
		private int[] Ticket()
		{
			int[] cells = new int[27];
			List<int>[] rows;
			do
				rows = Enumerable.Range(0, 3).Select(i => Enumerable.Range(0, 9).OrderBy(x => mRandom.Next()).Take(5).ToList()).ToArray();
			while (Enumerable.Range(0, 9).Any(c => !rows.Any(row => row.Contains(c))));
			for (int c = 0; c < 9; c++)
			{
				int low = c == 0 ? 1 : c * 10, high = c == 8 ? 90 : c * 10 + 9;
				List<int> used = Enumerable.Range(0, 3).Where(i => rows[i].Contains(c)).ToList();
				List<int> numbers = Enumerable.Range(low, high - low + 1).OrderBy(x => mRandom.Next()).Take(used.Count).OrderBy(x => x).ToList();
				for (int i = 0; i < used.Count; i++)
					cells[used[i] * 9 + c] = numbers[i];
			}
			return cells;
		}
	}
}

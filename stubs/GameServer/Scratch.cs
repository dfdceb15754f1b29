// Stand-in for the company's game server: the scratch cards (a 30-day progress that gives cards on its bonus days,
// the cards a user has, a card's six amounts and the prize it credits).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public partial class User
	{
		public DateTime ScratchStart = DateTime.Today;	// day 1 of the user's 30 days
		public DateTime ScratchPlayed;	// the day the user last played a round
		public readonly Dictionary<string, int> ScratchPrizes = new Dictionary<string, int>();	// serial -> prize of each card dealt

		public int ScratchToday { get { return (DateTime.Today - ScratchStart).Days % 30 + 1; } }
	}

	public partial class GameServer
	{
		public Dictionary<int, int> ScratchBonus = new Dictionary<int, int> { { 1, 1 }, { 5, 2 }, { 10, 2 }, { 15, 3 }, { 20, 3 }, { 25, 4 }, { 30, 5 } };	// day -> cards
		public string ScratchMessage = "Scratch cards are free, no purchase needed.";
		public int[] ScratchAmounts = { 100, 200, 300, 500, 1000, 2000 };

		private readonly Random mScratchRandom = new Random();
		private int mScratchSerial = 100000;

		private void OnScratchCardNum(Session s, string[] a)
		{
			if (s.User != null) Reply(s, "scratchCardNum", Arr(s.User.ScratchCards));
		}

		// [hex of the 30 days (a bit a day, 1: a bonus day), [cards of each bonus day], today, "1" while today is not played, cards, message]
		private void OnScratchCardStatus(Session s, string[] a)
		{
			User u = s.User;
			if (u == null) return;
			string bits = string.Concat(Enumerable.Range(1, 32).Select(d => ScratchBonus.ContainsKey(d) ? "1" : "0"));
			string hex = string.Concat(Enumerable.Range(0, 8).Select(i => Convert.ToInt32(bits.Substring(i * 4, 4), 2).ToString("x")));
			object[] bonus = ScratchBonus.Keys.Where(d => d <= 30).OrderBy(d => d).Select(d => (object) ScratchBonus[d]).ToArray();
			Reply(s, "scratchCardStatus", Arr(hex, bonus, u.ScratchToday, u.ScratchPlayed == DateTime.Today ? "0" : "1", u.ScratchCards, ScratchMessage));
		}

		// A round played: the first one of a bonus day gives that day's cards.
		public void ScratchRoundPlayed(User u)
		{
			if (u.ScratchPlayed == DateTime.Today) return;
			u.ScratchPlayed = DateTime.Today;
			int cards;
			if (ScratchBonus.TryGetValue(u.ScratchToday, out cards)) u.ScratchCards += cards;
		}

		// [[six amounts], serial]: three of them equal, the prize. No card, no answer.
		private void OnGetScratchCard(Session s, string[] a)
		{
			User u = s.User;
			if (u == null || u.ScratchCards <= 0)
			{
				Log("getScratchCard: no card to give");
				return;
			}
			u.ScratchCards--;
			int prize = ScratchAmounts[mScratchRandom.Next(ScratchAmounts.Length)];
			List<int> others = ScratchAmounts.Where(x => x != prize).OrderBy(x => mScratchRandom.Next()).Take(3).ToList();
			List<object> awards = new[] { prize, prize, prize }.Concat(others).OrderBy(x => mScratchRandom.Next()).Select(x => (object) x).ToList();
			string serial = (++mScratchSerial).ToString();
			u.ScratchPrizes[serial] = prize;
			Reply(s, "getScratchCard", Arr(awards.ToArray(), serial));
		}

		// [serial]: credits the card's prize once.
		private void OnScratchedCard(Session s, string[] a)
		{
			User u = s.User;
			int prize;
			if (u == null || Arg(a, 0) == null || !u.ScratchPrizes.TryGetValue(Arg(a, 0), out prize)) return;
			u.ScratchPrizes.Remove(Arg(a, 0));
			u.Chips += prize;
		}
	}
}

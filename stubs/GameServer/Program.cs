// Stand-in for the company's game server: the command line (dotnet run --project stubs/GameServer -- PORT [options]).
using System;
using System.Threading;

namespace GameServerStandIn
{
	public static class Program
	{
		const string USAGE = "usage: GameServer PORT [--refuse STATE] [--chips N] [--daily-bonus N] [--ad-bonus COUNT] [--ad-chips N]"
			+ " [--scratch-cards N] [--max-pot N] [--key PROXYKEY] [--no-bigbanner] [--no-banner] [--no-loading-ad]"
			+ " [--wait-seconds S] [--ball-seconds S] [--first-game-tickets N]"
			+ " [--bigbanner-type T] [--notify TYPE] [--wins N]";

		public static int Main(string[] args)
		{
			GameServer server = new GameServer();
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine(USAGE);
				return 2;
			}
			try
			{
				for (int i = 1; i < args.Length; i++)
				{
					switch (args[i])
					{
						case "--refuse": server.RefuseState = args[++i]; break;
						case "--chips": server.StartChips = int.Parse(args[++i]); break;
						case "--daily-bonus": server.DailyBonus = int.Parse(args[++i]); break;
						case "--ad-bonus": server.AdBonusCount = int.Parse(args[++i]); break;
						case "--ad-chips": server.AdBonusChips = int.Parse(args[++i]); break;
						case "--scratch-cards": server.StartScratchCards = int.Parse(args[++i]); break;
						case "--max-pot": server.MaxPot = int.Parse(args[++i]); break;
						case "--key": server.ProxyKey = args[++i]; break;
						case "--no-bigbanner": server.BigBanner = false; break;
						case "--no-banner": server.LobbyBanner = false; break;
						case "--no-loading-ad": server.LoadingAd = false; break;
						case "--wait-seconds": server.WaitSeconds = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
						case "--ball-seconds": server.BallSeconds = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
						case "--first-game-tickets": server.FirstGameTickets = int.Parse(args[++i]); break;
						case "--bigbanner-type": server.BigBannerType = args[++i]; break;
						case "--notify": server.NoticeType = args[++i]; break;
						case "--wins": server.StartWins = int.Parse(args[++i]); break;
						default: throw new ArgumentException(args[i]);
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("bad option " + e.Message + "\n" + USAGE);
				return 2;
			}

			server.Start(port);
			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
			return 0;
		}
	}
}

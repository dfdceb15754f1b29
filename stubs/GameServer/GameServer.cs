// Stand-in for the company's game server: listeners, connections, the line protocol and the hooks tests use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServerStandIn
{
	// One logged-in line of play: survives a dropped socket and is taken over by "!RCi KEY SEQ".
	public class Session
	{
		public string RcKey;
		public string Device;
		public User User;
		public TcpClient Tcp;
		public Player Queued;	// the queued player this session's closed connection took off the table
		public readonly List<string> Sent = new List<string>();	// counted commands (not ! or _), replayed after SEQ
	}

	public partial class GameServer
	{
		// Settings (command-line options set them too).
		public string Host = "127.0.0.1";
		public string ProxyKey = "standin-proxy-key";
		public string RefuseState;	// null or "1": logins pass; "2": new version; anything else: login fail
		public int ReconnectMaxTime = 15;
		public Action<string> Log = Console.WriteLine;

		public int Port { get; private set; }
		public event Action<string> CommandReceived;	// "key value" of each command a client sends

		private readonly object mLock = new object();
		private readonly List<Session> mSessions = new List<Session>();
		private readonly List<string> mReceived = new List<string>();
		private readonly Dictionary<string, Action<Session, string[]>> mHandlers = new Dictionary<string, Action<Session, string[]>>();
		private TcpListener mHttp, mGame;
		private int mKeySerial;

		private static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public GameServer()
		{
			RegisterCommands();
		}

		public void Start(int port)
		{
			Port = port;
			mHttp = new TcpListener(IPAddress.Loopback, port);
			mGame = new TcpListener(IPAddress.Loopback, port + 1);
			mHttp.Start();
			mGame.Start();
			Accept(mHttp, ServeHttp);
			Accept(mGame, ServeGame);
			Log("game server stand-in: http on " + port + ", game on " + (port + 1));
		}

		public void Stop()
		{
			if (mHttp != null) mHttp.Stop();
			if (mGame != null) mGame.Stop();
			mHttp = mGame = null;
			DropClients();
		}

		// Resets the socket of every connected client; their sessions stay for a reconnect.
		public void DropClients()
		{
			foreach (Session s in Connected())
			{
				TcpClient tcp = s.Tcp;
				if (tcp == null) continue;
				Log("drop " + (s.User != null ? s.User.Id : "?"));
				try { tcp.Client.LingerState = new LingerOption(true, 0); } catch (Exception) { }
				tcp.Close();
			}
		}

		// Sends "key json" to every connected client; a session whose socket dropped gets it when it reconnects.
		public void Send(string key, string json = null)
		{
			List<Session> live;
			lock (mLock) live = mSessions.Where(s => s.Tcp != null || s.RcKey != null).ToList();
			foreach (Session s in live)
				Reply(s, key, json);
		}

		// Every command received so far, as "key value" lines (pings left out).
		public List<string> Received()
		{
			lock (mReceived) return new List<string>(mReceived);
		}

		// Waits for a received command with this key after the first `skip` lines; returns its line or null.
		public string WaitFor(string key, int timeoutMs = 5000, int skip = 0)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			do
			{
				string line = Received().Skip(skip).FirstOrDefault(l => l == key || l.StartsWith(key + " "));
				if (line != null) return line;
				Thread.Sleep(20);
			} while (DateTime.Now < end);
			return null;
		}

		public List<Session> Connected()
		{
			lock (mLock) return mSessions.Where(s => s.Tcp != null).ToList();
		}

		private static void Accept(TcpListener listener, Action<TcpClient> serve)
		{
			Thread t = new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient c = listener.AcceptTcpClient();
						new Thread(() => serve(c)) { IsBackground = true }.Start();
					}
				}
				catch (Exception) { }
			});
			t.IsBackground = true;
			t.Start();
		}

		private void ServeGame(TcpClient tcp)
		{
			tcp.NoDelay = true;
			Session s = new Session { Tcp = tcp };
			lock (mLock) mSessions.Add(s);
			Log("game connection from " + tcp.Client.RemoteEndPoint);
			MemoryStream pending = new MemoryStream();
			byte[] buf = new byte[8192];
			try
			{
				NetworkStream stream = tcp.GetStream();
				int n;
				while ((n = stream.Read(buf, 0, buf.Length)) > 0)
				{
					for (int i = 0; i < n; i++)
					{
						if (buf[i] != 0)
						{
							pending.WriteByte(buf[i]);
							continue;
						}
						string line = Encoding.UTF8.GetString(pending.GetBuffer(), 0, (int) pending.Length);
						pending.SetLength(0);
						s = Handle(s, tcp, line);
					}
				}
			}
			catch (Exception) { }
			finally
			{
				tcp.Close();
				lock (mLock)
				{
					if (s.Tcp == tcp)
					{
						s.Tcp = null;
						LeaveQueue(s);
					}
					if (s.RcKey == null) mSessions.Remove(s);
				}
				Log("game connection closed" + (s.User != null ? " (user " + s.User.Id + ")" : ""));
			}
		}

		private Session Handle(Session s, TcpClient tcp, string line)
		{
			if (line.Length > 0 && char.IsDigit(line[0])) line = line.Substring(1);
			int space = line.IndexOf(' ');
			string key = space < 0 ? line : line.Substring(0, space);
			string value = space < 0 ? null : line.Substring(space + 1);
			Log("<- " + line);
			if (key.Length == 0) return s;
			bool ping = key == "_ping" || key == "!ping" || key == "_PONG";
			if (!ping)
			{
				lock (mReceived) mReceived.Add(line);
				if (CommandReceived != null) CommandReceived(line);
			}

			lock (mLock)
			{
				switch (key)
				{
					case "!i-delimiter":
					case "!ping":
					case "_PONG":
					case "!EXTRA":
						break;
					case "!proxy":
						if (value != ProxyKey) Log("proxy key " + value + " is not " + ProxyKey + " (accepted)");
						Reply(s, "lobby26connected");
						break;
					case "!enableRC":
						s.RcKey = "rc" + Interlocked.Increment(ref mKeySerial) + "x" + Guid.NewGuid().ToString("N").Substring(0, 8);
						Reply(s, "!setRC", s.RcKey + " " + ReconnectMaxTime);
						break;
					case "_ping":
						Reply(s, "_pong");
						break;
					case "!RCi":
						return Reconnect(s, tcp, value);
					default:
						Action<Session, string[]> handler;
						if (mHandlers.TryGetValue(key, out handler))
							handler(s, ParseArgs(value));
						else
							Log("unknown command " + key + " (ignored)");
						break;
				}
			}
			return s;
		}

		// "!RCi KEY SEQ": the connection takes over the session with that key and gets what it missed after SEQ.
		private Session Reconnect(Session s, TcpClient tcp, string value)
		{
			string[] parts = (value ?? "").Split(' ');
			Session old = mSessions.FirstOrDefault(x => x.RcKey != null && x.RcKey == parts[0]);
			int seq;
			if (old == null || parts.Length < 2 || !int.TryParse(parts[1], out seq))
			{
				Log("reconnect refused: " + value);
				tcp.Close();
				return s;
			}
			mSessions.Remove(s);
			if (old.Tcp != null && old.Tcp != tcp) old.Tcp.Close();
			old.Tcp = tcp;
			BackToQueue(old);
			Reply(old, "!RCOK");
			List<string> missed = old.Sent.Skip(seq).ToList();
			old.Sent.RemoveRange(Math.Min(seq, old.Sent.Count), old.Sent.Count - Math.Min(seq, old.Sent.Count));
			foreach (string line in missed)
			{
				int space = line.IndexOf(' ');
				Reply(old, space < 0 ? line : line.Substring(0, space), space < 0 ? null : line.Substring(space + 1));
			}
			return old;
		}

		private void Reply(Session s, string key, string json = null)
		{
			string line = json == null ? key : key + " " + json;
			byte[] data = Encoding.UTF8.GetBytes(line + "\n");
			lock (s)
			{
				if (key[0] != '!' && key[0] != '_') s.Sent.Add(line);
				Log("-> " + line + (s.Tcp == null ? " (kept for reconnect)" : ""));
				try { if (s.Tcp != null) s.Tcp.GetStream().Write(data, 0, data.Length); }
				catch (Exception) { }
			}
		}

		// A JSON array of the items: strings stay strings, numbers become strings, arrays and dictionaries nest.
		private static string Arr(params object[] items)
		{
			return JsonSerializer.Serialize(Strings(items), JSON);
		}

		private static object Strings(object o)
		{
			if (o == null || o is string || o is Dictionary<string, object>) return o;
			if (o is object[]) return ((object[]) o).Select(Strings).ToArray();
			return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static string[] ParseArgs(string value)
		{
			if (string.IsNullOrEmpty(value)) return new string[0];
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(value))
				{
					if (doc.RootElement.ValueKind != JsonValueKind.Array) return new[] { value };
					return doc.RootElement.EnumerateArray().Select(e =>
						e.ValueKind == JsonValueKind.String ? e.GetString() :
						e.ValueKind == JsonValueKind.Null ? null : e.GetRawText()).ToArray();
				}
			}
			catch (JsonException)
			{
				return new[] { value };
			}
		}

		private static string Arg(string[] args, int i)
		{
			return i < args.Length ? args[i] : null;
		}
	}
}

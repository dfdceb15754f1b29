using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using GameServerStandIn;
using Ixvirex.Networking;
using UnityEngine;

// The start (Player) run in-process against the game server stand-in, driven by console commands.
// One server for the whole run: the process reads http_proxy once.
public sealed class Game : IDisposable
{
	static readonly StringBuilder sOutput = new StringBuilder();
	public static readonly GameServer Server = StartServer();

	// before anything reads the proxy settings
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		// Forces Game's static fields, and so StartServer, to run at module load rather than on
		// Game's first use.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Game).TypeHandle);
	}

	static GameServer StartServer()
	{
		GameServer server = new GameServer();
		// Server log lines are dropped, so the output holds only what the client printed.
		server.Log = line => { };
		// The probed port can be taken again before Start binds it, so up to 21 attempts are made.
		// The 21st failure escapes.
		for (int i = 0; ; i++)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			try
			{
				server.Start(port);
				break;
			}
			catch (SocketException) when (i < 20) { }
		}
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
		// Debug's stub writes to Console, so everything logged lands in sOutput, which Do slices
		// by length.
		Console.SetOut(TextWriter.Synchronized(new StringWriter(sOutput)));
		Program.Register();
		return server;
	}

	public Game(string prefs = null)
	{
		Server.RefuseState = null;
		Environment.SetEnvironmentVariable("PHOTO", null);
		// Each Game gets a fresh temp PlayerPrefs file unless one is passed. Passing the same path
		// keeps prefs across instances.
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
		Start();
	}

	// the phone's camera and gallery hold a size x size picture (its file named by PHOTO)
	public void Picture(int size)
	{
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
		File.WriteAllBytes(path, GameServer.Png(size, size, size));
		Environment.SetEnvironmentVariable("PHOTO", path);
	}

	// the app started anew: same PlayerPrefs, fresh objects
	public void Start()
	{
		StandInPlayer.Reset();
		// Statics outlive StandInPlayer.Reset, so this flag is cleared by hand for the new run.
		typeof(BaseCamp).GetField("IS_SHUTTING_DOWN", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		lock (sOutput)
			sOutput.Clear();
		StandInPlayer.LoadScene("Launcher");
		Do("wait 0.3");
	}

	// runs console commands and returns what was printed meanwhile
	public string Do(params string[] commands)
	{
		int from;
		lock (sOutput)
			from = sOutput.Length;
		foreach (string command in commands)
			StandInPlayer.Execute(command);
		lock (sOutput)
			return sOutput.ToString(from, sOutput.Length - from);
	}

	public string Show()
	{
		return Do("show");
	}

	// runs frames until the condition holds (or fails after the timeout)
	public void Until(Func<bool> condition, double seconds = 10)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			if (watch.Elapsed.TotalSeconds > seconds)
				throw new TimeoutException("condition not met; screen:\n" + Show());
			// Each retry runs 0.1 s of frames, so the condition is re-checked after the client
			// moves on.
			Do("wait 0.1");
		}
	}

	public void UntilShown(string text, double seconds = 10)
	{
		Until(() => Show().Contains(text), seconds);
	}

	public string Output
	{
		get { lock (sOutput) return sOutput.ToString(); }
	}

	public void GuestLogin()
	{
		Do("click GuestLogin");
		Until(() => Application.loadedLevelName == "LobbyScene");
	}

	public void Dispose()
	{
		StandInPlayer.Reset();
		NetworkManager.Instance.Disconnect();
	}
}

/*
 * Tests the `NetworkManager` singleton against in-process peers: a TCP game host, an HTTP
 * server-list host and a recorder of client callbacks. xUnit builds a new instance for each test.
 * The constructor installs a fresh recorder and `Dispose` disconnects the singleton before closing
 * the host, so each test starts disconnected. The manager reports events from its own threads, so
 * tests block on `mCallback.Next` or on the host's queues, which wait up to ten seconds. The tests
 * cover server lists given as JSON arrays or objects, fetched over HTTP or passed as bytes, as
 * well as a direct host and port.
 */
using System;
using System.Text;
using System.Threading;
using Ixvirex.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// NetworkManager is a singleton: every test ends with Disconnect().
public class NetworkManagerTests : IDisposable
{
	readonly RecordingCallback mCallback = new RecordingCallback();
	readonly LoopbackHost mHost = new LoopbackHost();

	public NetworkManagerTests()
	{
		NetworkManager.Instance.ClientCallback = mCallback;
	}

	public void Dispose()
	{
		// Disconnecting first keeps closing the host from showing up as a dropped connection that
		// starts a reconnect.
		NetworkManager.Instance.Disconnect();
		mHost.Dispose();
	}

	static SocketCommand NextCommand()
	{
		// Polls the receive queue up to 1000 times, 10 ms apart, which is about ten seconds. It
		// returns null if nothing arrives.
		for (int i = 0; i < 1000; i++)
		{
			SocketCommand command = NetworkManager.Instance.DeSocketQueue();
			if (command != null)
				return command;
			Thread.Sleep(10);
		}
		return null;
	}

	[Fact]
	public void ConnectFetchesTheArrayServerListAndConnects()
	{
		// Array form: host, two ports, proxy key, then two numbers and a country. Here the last
		// number, 2, is expected as `NeedDrt`, and the 1 before it comes with `CanReconnect` true.
		using (LoopbackHttp http = new LoopbackHttp("[\"127.0.0.1\"," + mHost.Port + "," + mHost.Port + ",\"PK\",1,2,\"IN\"]"))
		{
			NetworkManager.Instance.Connect(http.Url);
			Assert.Equal("connected", mCallback.Next());
		}
		Assert.Equal(ConnectionState.Connected, NetworkManager.Instance.ConnectionStatus);
		Assert.Equal("PK", NetworkManager.Instance.ProxyKey);
		Assert.Equal("IN", NetworkManager.Instance.Country);
		Assert.Equal(2, NetworkManager.Instance.NeedDrt);
		Assert.True(NetworkManager.Instance.CanReconnect);
	}

	[Fact]
	public void ConnectTriesEachListedHostUntilOneAnswers()
	{
		// The port of a listener that has already stopped, so a connection to it should be
		// refused.
		int closedPort;
		using (LoopbackHost closed = new LoopbackHost())
			closedPort = closed.Port;
		// Object form: `PPort` is the dead port and `PPort2` the live one, with `PHostX` listing
		// hosts separated by commas. Connecting must move on past the failure. The string `"1"`
		// for `need_drt` must still read as 1, and `false` for the reconnect flag must give
		// `CanReconnect` false.
		string list = "{\"PPort\":" + closedPort + ",\"PPort2\":" + mHost.Port + ",\"PHostX\":\"127.0.0.1,localhost\",\"PKey\":\"K2\","
			+ "\"need_drt\":\"1\",\"enable_proxy_reconnect\":false,\"country\":\"TW\"}";
		using (LoopbackHttp http = new LoopbackHttp(list))
		{
			NetworkManager.Instance.Connect(http.Url);
			Assert.Equal("connected", mCallback.Next());
		}
		Assert.NotNull(mHost.Accepted.Take());
		Assert.Equal("K2", NetworkManager.Instance.ProxyKey);
		Assert.Equal("TW", NetworkManager.Instance.Country);
		Assert.Equal(1, NetworkManager.Instance.NeedDrt);
		Assert.False(NetworkManager.Instance.CanReconnect);
	}

	[Fact]
	public void ConnectWithAListInHandOrStraightToAHost()
	{
		byte[] list = Encoding.UTF8.GetBytes("[\"127.0.0.1\"," + mHost.Port + "," + mHost.Port + ",\"B\",0,0,\"IN\"]");
		// Connecting twice from the same bytes checks that a connection can be opened again after
		// `Disconnect`.
		for (int i = 0; i < 2; i++)
		{
			NetworkManager.Instance.Connect(list);
			Assert.Equal("connected", mCallback.Next());
			Assert.Equal("B", NetworkManager.Instance.ProxyKey);
			Assert.Equal("IN", NetworkManager.Instance.Country);
			NetworkManager.Instance.Disconnect();
		}

		NetworkManager.Instance.Connect("KEY", "127.0.0.1", mHost.Port);
		Assert.Equal("connected", mCallback.Next());
		Assert.Equal("KEY", NetworkManager.Instance.ProxyKey);
	}

	[Fact]
	public void WriteSocketSendsCounterDigitTextAndNul()
	{
		NetworkManager.Instance.Connect("K", "127.0.0.1", mHost.Port);
		Assert.Equal("connected", mCallback.Next());
		// Eleven writes, so the counter digit wraps. The eleventh command, index 10, is sent with
		// 0 in front.
		for (int i = 0; i < 11; i++)
			NetworkManager.Instance.WriteSocket("cmd" + i + " [\"x\"]");
		for (int i = 0; i < 11; i++)
			Assert.Equal(i % 10 + "cmd" + i + " [\"x\"]", mHost.Received.Take());
	}

	[Fact]
	public void ReceivedLinesAreQueuedWithKeyAndValueAndSplitCharactersArriveWhole()
	{
		NetworkManager.Instance.Connect("K", "127.0.0.1", mHost.Port);
		Assert.Equal("connected", mCallback.Next());
		// Taking the accepted client first makes sure the host has a connection to send on.
		mHost.Accepted.Take();
		byte[] data = Encoding.UTF8.GetBytes("!setSEQ 5\nnotify [\"日本\"]\nlobby26connected\n");
		// The cut falls just after the lead byte of the first multi-byte character. The two sends,
		// 200 ms apart, split that character.
		int cut = Array.IndexOf(data, (byte) 0xE6) + 1;
		mHost.Send(data[..cut]);
		Thread.Sleep(200);
		mHost.Send(data[cut..]);

		// The `!setSEQ` line yields no command. A line is split at its first space into key and
		// value, and a line with no space has a null value.
		SocketCommand first = NextCommand();
		Assert.Equal("notify", first.Key);
		Assert.Equal("[\"日本\"]", first.Value);
		SocketCommand second = NextCommand();
		Assert.Equal("lobby26connected", second.Key);
		Assert.Null(second.Value);
		Assert.Null(NetworkManager.Instance.DeSocketQueue());
	}

	[Fact]
	public void PingPongMeasuresTheRoundTrip()
	{
		NetworkManager.Instance.Connect("K", "127.0.0.1", mHost.Port);
		Assert.Equal("connected", mCallback.Next());
		mHost.Accepted.Take();
		NetworkManager.Instance.StartPingPong();
		// The first ping carries `0 0` and leaves `PingTime` at 0.
		Assert.EndsWith("_ping 0 0", mHost.Next("_ping"));
		Assert.Equal(0, NetworkManager.Instance.PingTime);
		Thread.Sleep(50);
		mHost.Send("_pong");
		// The client answers the host's `_pong` with `_PONG`. The measured time is at least 40 ms
		// of the 50 ms sleep, allowing for timer slack. Neither message reaches the command queue.
		Assert.StartsWith("_PONG", mHost.Next("_PONG").Substring(1));
		Assert.True(NetworkManager.Instance.PingTime >= 40);
		Assert.Null(NetworkManager.Instance.DeSocketQueue());
	}

	[Fact]
	public void ADroppedConnectionIsReopenedWithTheReconnectKey()
	{
		NetworkManager.Instance.Connect("K", "127.0.0.1", mHost.Port);
		Assert.Equal("connected", mCallback.Next());
		mHost.Accepted.Take();
		// Gives the client reconnect key `RC123`. The reconnect must then open a new connection
		// that starts with `!RCi` and that key.
		mHost.Send("!setRC RC123 15");
		mHost.Send("hello");
		Assert.Equal("hello", NextCommand().Key);
		mHost.Drop();
		Thread.Sleep(100);
		NetworkManager.Instance.WriteSocket("lost");
		NetworkManager.Instance.WriteSocket("lost");

		Assert.Equal("reconnecting", mCallback.Next());
		Assert.EndsWith("!RCi RC123 1", mHost.Next("!RCi"));
		Assert.Equal(ConnectionState.Reconnecting, NetworkManager.Instance.ConnectionStatus);
		// `!RCOK` completes the reconnect. Lines sent afterwards reach the command queue again.
		mHost.Send("!RCOK");
		Assert.Equal("reconnected", mCallback.Next());
		Assert.Equal(ConnectionState.Connected, NetworkManager.Instance.ConnectionStatus);
		mHost.Send("again");
		Assert.Equal("again", NextCommand().Key);
	}

	[Fact]
	public void AHostThatStaysUnreachableEndsTheReconnectAfterItsRetries()
	{
		NetworkManager.Instance.Connect("K", "127.0.0.1", mHost.Port);
		Assert.Equal("connected", mCallback.Next());
		mHost.Accepted.Take();
		mHost.Send("!setRC RC123 15");
		Thread.Sleep(100);
		mHost.Drop();
		// Disposing the host stops its listener, so every reconnect attempt fails. The manager
		// must then report `Reconnect` once and raise nothing in the next 300 ms.
		mHost.Dispose();
		Thread.Sleep(100);
		NetworkManager.Instance.WriteSocket("lost");
		NetworkManager.Instance.WriteSocket("lost");

		Assert.Equal("reconnecting", mCallback.Next());
		Assert.Equal("disconnect Reconnect", mCallback.Next());
		Thread.Sleep(300);
		Assert.Empty(mCallback.Events);
		Assert.Equal(ConnectionState.Disconnected, NetworkManager.Instance.ConnectionStatus);
	}

	[Fact]
	public void FailuresAreReportedWithTheirReason()
	{
		// A list holding only a host cannot be used, and the reason reported is `Unknow`.
		using (LoopbackHttp http = new LoopbackHttp("[\"127.0.0.1\"]"))
		{
			NetworkManager.Instance.Connect(http.Url);
			Assert.Equal("disconnect Unknow", mCallback.Next());
		}

		int closedPort;
		using (LoopbackHost closed = new LoopbackHost())
			closedPort = closed.Port;
		// An HTTP fetch from a dead port gives `ServerList`, and a direct connect to the same port
		// gives `Broken`.
		NetworkManager.Instance.Connect("http://127.0.0.1:" + closedPort + "/big/mj.php");
		Assert.Equal("disconnect ServerList", mCallback.Next());

		NetworkManager.Instance.Connect("K", "127.0.0.1", closedPort);
		Assert.Equal("disconnect Broken", mCallback.Next());
		Assert.Equal(ConnectionState.Disconnected, NetworkManager.Instance.ConnectionStatus);

		NetworkManager.Instance.Connect("K", "127.0.0.1", mHost.Port);
		Assert.Equal("connected", mCallback.Next());
		// A `Disconnect` asked for by the caller raises no callback.
		NetworkManager.Instance.Disconnect();
		Thread.Sleep(300);
		Assert.Empty(mCallback.Events);
		Assert.Equal(ConnectionState.Disconnected, NetworkManager.Instance.ConnectionStatus);
	}
}

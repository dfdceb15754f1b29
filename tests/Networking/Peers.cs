/*
 * Provides the peers used by the networking tests. `LoopbackHost` accepts any number of TCP
 * connections and reads each on its own task. Commands ending in `\0` from every connection go
 * into `Received`, while `Send` and `Drop` act on the latest connection accepted. `LoopbackHttp`
 * answers each request with one fixed body, and `RecordingCallback` turns the manager's callbacks
 * into strings in a blocking queue. All three bind to loopback on a port the system picks, which
 * tests read back through `Port` or `Url`.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixvirex.Networking;

// A loopback game host: accepts connections, reads `\0`-ended commands, writes raw bytes.
sealed class LoopbackHost : IDisposable
{
	/// <summary>
	/// Port 0 lets the system choose a free port.
	/// </summary>
	readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
	public readonly BlockingCollection<string> Received = new BlockingCollection<string>();
	public readonly BlockingCollection<TcpClient> Accepted = new BlockingCollection<TcpClient>();
	TcpClient mClient;

	public LoopbackHost()
	{
		mListener.Start();
		Task.Run(AcceptLoop);
	}

	public int Port { get { return ((IPEndPoint) mListener.LocalEndpoint).Port; } }

	async Task AcceptLoop()
	{
		try
		{
			while (true)
			{
				TcpClient client = await mListener.AcceptTcpClientAsync();
				// The latest connection replaces the earlier one, so after a reconnect `Send` and
				// `Drop` address the new socket.
				mClient = client;
				Accepted.Add(client);
				_ = Task.Run(() => ReadLoop(client));
			}
		}
		catch (Exception) { }
	}

	void ReadLoop(TcpClient client)
	{
		StringBuilder text = new StringBuilder();
		byte[] buffer = new byte[4096];
		try
		{
			NetworkStream stream = client.GetStream();
			int n;
			while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				text.Append(Encoding.UTF8.GetString(buffer, 0, n));
				int end;
				// Moves out every complete command in the buffer and keeps any unterminated tail
				// for the next read.
				while ((end = text.ToString().IndexOf('\0')) >= 0)
				{
					Received.Add(text.ToString(0, end));
					text.Remove(0, end + 1);
				}
			}
		}
		catch (Exception) { }
	}

	public void Send(byte[] data)
	{
		mClient.GetStream().Write(data, 0, data.Length);
	}

	public void Send(string line)
	{
		Send(Encoding.UTF8.GetBytes(line + "\n"));
	}

	// drops the current connection with a reset
	public void Drop()
	{
		mClient.LingerState = new LingerOption(true, 0);
		mClient.Close();
	}

	// next command whose text (without the send counter) starts with prefix
	public string Next(string prefix)
	{
		string command;
		// Each take waits up to ten seconds. Commands that do not match are consumed and dropped.
		while (Received.TryTake(out command, 10000))
		{
			// The first character is the client's counter digit.
			if (command.Substring(1).StartsWith(prefix))
				return command;
		}
		throw new TimeoutException("no " + prefix);
	}

	public void Dispose()
	{
		mListener.Stop();
		if (mClient != null)
			mClient.Close();
	}
}

// Answers every HTTP request with one body.
sealed class LoopbackHttp : IDisposable
{
	readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);

	public LoopbackHttp(string body)
	{
		mListener.Start();
		Task.Run(async () =>
		{
			try
			{
				while (true)
				{
					using (TcpClient client = await mListener.AcceptTcpClientAsync())
					{
						NetworkStream stream = client.GetStream();
						byte[] buffer = new byte[4096];
						// Reads once and ignores what the request says.
						stream.Read(buffer, 0, buffer.Length);
						byte[] content = Encoding.UTF8.GetBytes(body);
						// `Content-Length` together with `Connection: close` tells the client
						// where the body ends. The `using` block closes the socket afterwards.
						byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(content, 0, content.Length);
					}
				}
			}
			catch (Exception) { }
		});
	}

	public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint) mListener.LocalEndpoint).Port + "/big/mj.php"; } }

	public void Dispose()
	{
		mListener.Stop();
	}
}

// Records what NetworkManager tells its caller.
sealed class RecordingCallback : NetworkManager.IClientCallback
{
	public readonly BlockingCollection<string> Events = new BlockingCollection<string>();

	public void OnConnected() { Events.Add("connected"); }
	public void OnDisconnect(DisconnectReason reason) { Events.Add("disconnect " + reason); }
	public void OnStartReconnect() { Events.Add("reconnecting"); }
	public void OnReconnected() { Events.Add("reconnected"); }

	public string Next()
	{
		string e;
		// Gives `"timeout"` after ten seconds, so an equality check fails with a readable value.
		return Events.TryTake(out e, 10000) ? e : "timeout";
	}
}

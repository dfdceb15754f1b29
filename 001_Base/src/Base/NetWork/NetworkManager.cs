/*
 * Singleton client connection manager. A connection starts from a server-list URL, from raw
 * server-list JSON, or from a direct host and key. The list becomes a queue of host:port
 * candidates that TryConnectToServer takes one at a time, each on a new GSSocket. Received lines
 * go to DispatchCommand, which either runs a built-in protocol handler or queues the command for
 * the caller to poll with DeSocketQueue. When the candidates run out but the server gave a
 * reconnect key, it reconnects to the last endpoint up to five times within a time window,
 * reporting each outcome through IClientCallback.
 */
#define ENABLE_DEBUG_LOG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JsonFx.Json;

namespace Ixvirex.Networking
{
	public sealed partial class NetworkManager
	{
		/// <summary>
		/// These notifications may be raised on the socket, HTTP or timer threads.
		/// </summary>
		public interface IClientCallback
		{
			void OnConnected();
			void OnDisconnect(DisconnectReason reason);
			void OnStartReconnect();
			void OnReconnected();
		}
		
		private const int RECONNECT_MAX_RETRY = 5;
		/// <summary>
		/// Seconds; this is the reconnect window unless "!setRC" supplies another value.
		/// </summary>
		private const int RECONNECT_DEFAULT_MAX_TIME = 15;
		
		private HttpWebRequestHelper mHttpWebRequestHelper;
		private GSSocket mSocket;
		private IClientCallback mCallback;
		private SocketDelegate mDispatchTarget;
		
		/// <summary>
		/// Maps command keys to built-in handlers; keys with no entry go to mSocketQueue instead.
		/// </summary>
		private readonly Dictionary<string, InternalSocketDelegate> mSocketCommandDispatcher;
		
		private readonly PingPong mPingPong;
		private readonly Timer mReconnectTimer;
		
		private readonly ServerListRequestCallback mServerListRequestCallback;
		private readonly SocketCallback mSocketCallback;
		
		private readonly StringBuilder mProxyKey;
		/// <summary>
		/// Reconnect key set by "!setRC"; while it is empty the reconnect branch of
		/// TryConnectToServer is skipped.
		/// </summary>
		private readonly StringBuilder mRCKey;
		private readonly StringBuilder mBigKey;
		
		private int mReconnectMaxTime;
		/// <summary>
		/// Counts received commands whose key does not start with '!' or '_', plus each "!ping"; it
		/// is sent with "_ping" probes and with "!RCi".
		/// </summary>
		private uint mReconnectSeq;
		private uint mReconnectRetry;
		/// <summary>
		/// Remote endpoint of the last successful connect, reused as the reconnect target.
		/// </summary>
		private IPEndPoint mServerEndPoint;
		
		private int mNeedDrt;
		private bool mCanReconnect;
		private readonly StringBuilder mCountry;
		
		/// <summary>
		/// Only its last decimal digit is sent, as a prefix on each outgoing command.
		/// </summary>
		private uint mSocketSendSerial;
		private ConnectionState mConnectionState;
		
		/// <summary>
		/// Commands waiting for the caller's DeSocketQueue; it is filled only while the state is
		/// Connected.
		/// </summary>
		private readonly Queue<SocketCommand> mSocketQueue;
		private readonly Queue<ServerParam> mServerParamQueue;
		
		private readonly object mSocketWriteLock;
		/// <summary>
		/// Taken with TryEnter, so a Connect that overlaps another one returns at once instead of
		/// waiting.
		/// </summary>
		private readonly object mConnectLock;

		private static readonly IClientCallback DEFAULT_CLIENT_CALLBACK = new NullClientCallback();

		private NetworkManager()
		{
			mSocketWriteLock = new object();
			mConnectLock = new object();
			
			mProxyKey = new StringBuilder();
			mRCKey = new StringBuilder();
			mBigKey = new StringBuilder();
			mCountry = new StringBuilder();
			
			mPingPong = new PingPong();
			// Fires ReconnectFailed once when the reconnect window runs out; the first retry
			// starts it.
			mReconnectTimer = new Timer(ReconnectFailed);
			
			mServerParamQueue = new Queue<ServerParam>(10);
			
			mServerListRequestCallback = new ServerListRequestCallback();
			mSocketCallback = new SocketCallback();
			mSocketQueue = new Queue<SocketCommand>();
			
			mCallback = DEFAULT_CLIENT_CALLBACK;
			mDispatchTarget = NullSocketDispatcher;
			
			mSocketCommandDispatcher = new Dictionary<string, InternalSocketDelegate>();
			// Lookups are exact and case-sensitive, so "_pong" and "_PONG" are different keys.
			mSocketCommandDispatcher.Add("!setRC", OnSetReconnectKey);
			mSocketCommandDispatcher.Add("!setSEQ", OnSetSequence);
			mSocketCommandDispatcher.Add("!RCOK", OnReconnectOk);
			mSocketCommandDispatcher.Add("_pong", OnPong);
			mSocketCommandDispatcher.Add("!ping", OnPing);
		}

		private sealed class NullClientCallback : IClientCallback
		{
			public void OnConnected()
			{
				
			}
			
			public void OnDisconnect(DisconnectReason reason)
			{
				
			}
			
			public void OnStartReconnect()
			{
				
			}
			
			public void OnReconnected()
			{
				
			}
		}

		private sealed class ServerParam
		{
			private string mHost;
			private int mPort;
			
			public ServerParam(string host, int port)
			{
				mHost = host;
				mPort = port;
			}
			
			public string Host
			{
				get { return mHost; }
			}
			
			public int Port
			{
				get { return mPort; }
			}
			
			public override string ToString()
			{
				return mHost + ":" + mPort;
			}
		}

		/// <summary>
		/// The static constructor builds the manager on the first read of Instance, and type
		/// initialization makes it run once.
		/// </summary>
		private class Singleton
		{
			internal static readonly NetworkManager SharedInstance;
			
			static Singleton()
			{
				SharedInstance = new NetworkManager();
			}
		}
		
		public static NetworkManager Instance
		{
			get
			{
				return Singleton.SharedInstance;
			}
		}
		
		public long PingTime
		{
			get
			{
				return mPingPong.PingTime;
			}
		}
		
		public ConnectionState ConnectionStatus
		{
			get
			{
				return mConnectionState;
			}
		}
		
		public int NeedDrt
		{
			get
			{
				return mNeedDrt;
			}
		}
		
		public string Country
		{
			get
			{
				return mCountry.ToString();
			}
		}
		
		public string ProxyKey
		{
			get
			{
				return mProxyKey.ToString();
			}
		}
		
		public bool CanReconnect
		{
			get
			{
				return mCanReconnect;
			}
		}
		
		public IClientCallback ClientCallback
		{
			set
			{
				// Null restores the do-nothing callback, so mCallback is never null.
				mCallback = value ?? DEFAULT_CLIENT_CALLBACK;
			}
		}
		
		public SocketDelegate DispatchTarget
		{
			set
			{
				mDispatchTarget = value ?? NullSocketDispatcher;
			}
		}
		
		public void Connect(string url)
		{
			// A nonzero state makes this a no-op; the check is repeated under the lock because
			// another thread may have started connecting in between.
			if (mConnectionState > 0 || url == null)
			{
				return;
			}
			
			if (Monitor.TryEnter(mConnectLock))
			{
				try
				{
					if (mConnectionState > 0)
					{
						return;
					}
					
					// The state is set before the HTTP request starts, so a second Connect
					// arriving in the meantime is rejected.
					mConnectionState = ConnectionState.Connecting;
					
					Debug.Print("prepare to login " + url, Debug.LOG_PRIORITY_INFO);
					
					PrepareConnection();
					RequestServerList(url, mServerListRequestCallback);
				}
				finally
				{
					Monitor.Exit(mConnectLock);
				}
			}
		}
		
		public void Connect(byte[] serverlist)
		{
			if (mConnectionState > 0)
			{
				return;
			}
			
			if (Monitor.TryEnter(mConnectLock))
			{
				try
				{
					if (mConnectionState > 0)
					{
						return;
					}
					
					PrepareConnection();
					
					// Unlike the other overloads, the state becomes Connecting only after the list
					// parses; a false result leaves the state alone and raises no callback, and a
					// parser exception passes to the caller.
					if (ParseServerList(new MemoryStream(serverlist)))
					{
						mConnectionState = ConnectionState.Connecting;
						TryConnectToServer();
					}
				}
				finally
				{
					Monitor.Exit(mConnectLock);
				}
			}
		}
		
		public void Connect(string key, string host, int port)
		{
			if (mConnectionState > 0)
			{
				return;
			}
			
			if (Monitor.TryEnter(mConnectLock))
			{
				try
				{
					if (mConnectionState > 0)
					{
						return;
					}
					
					mConnectionState = ConnectionState.Connecting;
					
					PrepareConnection();
					
					// PrepareConnection has just emptied the key, so Append sets it rather than
					// extending an old one.
					mProxyKey.Append(key);
					mServerParamQueue.Enqueue(new ServerParam(host, port));
					
					TryConnectToServer();
				}
				finally
				{
					Monitor.Exit(mConnectLock);
				}
			}
		}
		
		public void Disconnect()
		{
			mReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
			// 3 sets both bits of EndConnection: it aborts the HTTP request and closes the socket,
			// with callbacks silenced.
			EndConnection(3, false);
		}
		
		public void WriteSocket(string data)
		{
			if (mSocket != null)
			{
				lock (mSocketWriteLock)
				{
					// Each message is framed as one serial digit, the text, then a NUL; for
					// example, serial 12 with "!ping" sends "2!ping\0" and the serial becomes 13.
					mSocket.Write(Encoding.UTF8.GetBytes(mSocketSendSerial++ % 10 + data + '\0'));
				}
			}
		}
		
		public void StartPingPong()
		{
			// Ignored unless the state is Connected, so after a reconnect "!RCOK" starts the
			// timers instead.
			if (mSocket != null && mConnectionState == ConnectionState.Connected)
			{
				mPingPong.StartKeepAlive();
				mPingPong.StartPingPong();
			}
		}

		/// <summary>
		/// Resets per-connection state before any Connect overload fills it; mReconnectRetry and
		/// mServerEndPoint are left alone.
		/// </summary>
		private void PrepareConnection()
		{
			mServerParamQueue.Clear();
			mSocketQueue.Clear();
			
			mRCKey.Length = 0;
			mProxyKey.Length = 0;
			mCountry.Length = 0;
			
			mSocketSendSerial = 0;
			mReconnectSeq = 0;
			mReconnectMaxTime = RECONNECT_DEFAULT_MAX_TIME;
			
			mNeedDrt = 0;
			mCanReconnect = false;
		}
		
		private void RequestServerList(string url, IHttpWebRequestCallback callback)
		{
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(new Uri(url));
			request.Method = "GET";
			request.AllowAutoRedirect = true;
			// -1 turns off both timeouts, so a stalled server-list request ends only through an
			// abort or a network error.
			request.Timeout = -1;
			request.ReadWriteTimeout = -1;
			
			mHttpWebRequestHelper = new HttpWebRequestHelper(request, callback);
			HttpWebRequestHelper.StartRequest(mHttpWebRequestHelper);
		}
		
		private void TryConnectToServer()
		{
			// Quietly drops any earlier socket first, so its late events cannot call back into
			// this method.
			TerminateSocketConnection(false);
			
			// Queued candidates come first; for example, hosts "a,b" with ports 80 and 81 are
			// tried as a:80, b:80, a:81, b:81.
			if (mServerParamQueue.Count > 0)
			{
				ServerParam param = mServerParamQueue.Dequeue();
				
				Debug.Print(string.Format("TryConnect count = {0}, server = {1}", mServerParamQueue.Count, param));
				
				TcpClient client = new TcpClient();
				client.LingerState = new LingerOption(true, 0);
				client.NoDelay = true;
				client.SendTimeout = 0;
				client.ReceiveTimeout = 0;
				mSocket = new GSSocket(client);
				// Connect timeout is 1500 ms; a failure comes back through DidDisconnect, which
				// calls this method again for the next candidate.
				mSocket.Connect(param.Host, param.Port, mSocketCallback, 1500);
			}
			else if (mRCKey.Length > 0 && mReconnectRetry < RECONNECT_MAX_RETRY)
			{
				// Reached once the queue is empty, and only while a reconnect key is known and
				// fewer than five retries have been used.
				mConnectionState = ConnectionState.Reconnecting;
				mReconnectRetry++;
				
				Debug.Print(string.Format("Reconnect to {0}, retry = {1}", mServerEndPoint, mReconnectRetry), Debug.LOG_PRIORITY_WARNING);
				
				// Only the first retry starts the timer and tells the client, so a single window
				// of mReconnectMaxTime seconds (15000 ms by default) covers all retries.
				if (mReconnectRetry == 1)
				{
					Debug.Print("reconnect countdown start", Debug.LOG_PRIORITY_WARNING);
					mReconnectTimer.Change(mReconnectMaxTime * 1000, Timeout.Infinite);
					mCallback.OnStartReconnect();
				}
				
				TcpClient client = new TcpClient();
				client.LingerState = new LingerOption(true, 0);
				client.NoDelay = true;
				client.SendTimeout = 0;
				client.ReceiveTimeout = 0;
				mSocket = new GSSocket(client);
				mSocket.Connect(mServerEndPoint.Address.ToString(), mServerEndPoint.Port, mSocketCallback, 1500);
			}
			else
			{
				if (mConnectionState == ConnectionState.Reconnecting)
				{
					Debug.Print("disconnect because reconnect", Debug.LOG_PRIORITY_ERROR);
					mReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
					mCallback.OnDisconnect(DisconnectReason.Reconnect);
				}
				else
				{
					Debug.Print("disconnect because other (see log)", Debug.LOG_PRIORITY_ERROR);
					mCallback.OnDisconnect(DisconnectReason.Broken);
				}

				mConnectionState = ConnectionState.Disconnected;
			}
		}

		/// <summary>
		/// type is a bit mask: 1 aborts the server-list request, 2 closes the socket, and 3 does
		/// both.
		/// </summary>
		private void EndConnection(int type, bool needCallback)
		{
			mConnectionState = ConnectionState.Disconnected;
			
			if ((type & 1) != 0)
			{
				TerminateServerListRequest(needCallback);
			}
			
			if ((type & 2) != 0)
			{
				TerminateSocketConnection(needCallback);
			}
		}

		private void TerminateServerListRequest(bool needCallback)
		{
			if (mHttpWebRequestHelper != null)
			{
				mHttpWebRequestHelper.Disconnect(needCallback);
			}
			
			mHttpWebRequestHelper = null;
		}
		
		private void TerminateSocketConnection(bool needCallback)
		{
			// With needCallback true, the timers keep running until the socket's WillDisconnect
			// stops them.
			if (!needCallback)
			{
				mPingPong.StopKeepAlive();
				mPingPong.StopPingPong();
			}
			
			ClearSocketQueue();
			
			if (mSocket != null)
			{
				mSocket.Disconnect(needCallback);
			}
			
			mSocket = null;
		}
		
		private void ReconnectFailed(object stateInfo)
		{
			Debug.Print("reconnect timeout!", Debug.LOG_PRIORITY_ERROR);
			mReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
			// Setting the retry count to the maximum makes any later TryConnectToServer skip the
			// reconnect branch.
			mReconnectRetry = RECONNECT_MAX_RETRY;
			TerminateSocketConnection(true);
			mCallback.OnDisconnect(DisconnectReason.Broken);
		}
		
		/// <summary>
		/// Accepts two JSON shapes: an array [hosts, port, port2, key, reconnect, need_drt?,
		/// country?] with at least 5 items, or an object with at least 7 entries read by name.
		/// </summary>
		private bool ParseServerList(MemoryStream ms)
		{
			JsonReader reader = new JsonReader(ms);
			object data = reader.Deserialize();
			
			object[] ports = new object[2];//Port and Port2
			object hosts;//PHostX
			object key;
			object needDrt = 0;//need_drt
			object canReconnect = null;//reconnect enable
			object country = null;
			
			if (data.GetType() == typeof(Object[]))
			{
				Object[] arrayData = data as Object[];
				
				if (arrayData.Length < 5)
				{
					return false;
				}
				
				hosts = arrayData[0];
				ports[0] = arrayData[1];
				ports[1] = arrayData[2];
				key = arrayData[3];
				canReconnect = arrayData[4];
				
				if (arrayData.Length > 5)
				{
					needDrt = arrayData[5];
				}
				
				if (arrayData.Length > 6)
				{
					country = arrayData[6];
				}
			}
			else
			{
				Dictionary<string, object> dictionaryData = data as Dictionary<string, object>;
				
				// Only the entry count is checked; a named key that is missing leaves its variable
				// null.
				if (dictionaryData.Count < 7)
				{
					return false;
				}
				
				dictionaryData.TryGetValue("PPort", out ports[0]);
				dictionaryData.TryGetValue("PPort2", out ports[1]);
				dictionaryData.TryGetValue("PHostX", out hosts);
				dictionaryData.TryGetValue("PKey", out key);
				dictionaryData.TryGetValue("need_drt", out needDrt);
				dictionaryData.TryGetValue("enable_proxy_reconnect", out canReconnect);
				dictionaryData.TryGetValue("country", out country);
			}
			
			// Appends to builders that PrepareConnection emptied; a null key or country appends
			// nothing.
			mProxyKey.Append(key);
			mCountry.Append(country);
			mNeedDrt = Utility.ConvertToInt32(needDrt, 0);
			mCanReconnect = Utility.ConvertToBool(canReconnect, false);
			
			// hosts is a comma-separated string, and each host is paired with each of the two
			// ports.
			string[] server = ((string) hosts).Split(new char[] { ',' });
			
			for (int i = 0; i < ports.Length; i++)
			{
				for (int j = 0; j < server.Length; j++)
				{
					// The cast unboxes, so each port must have been deserialized as an Int32.
					mServerParamQueue.Enqueue(new ServerParam(server[j], (int) ports[i]));
				}
			}
			
			return true;
		}
		
		private void EnSocketQueue(string key, string value)
		{
			lock (mSocketQueue)
			{
				// Commands that arrive while not Connected, such as during a reconnect, are
				// dropped, not held.
				if (mConnectionState == ConnectionState.Connected)
				{
					mSocketQueue.Enqueue(new SocketCommand(key, value));
				}
			}
		}

		private void ClearSocketQueue()
		{
			lock (mSocketQueue)
			{
				mSocketQueue.Clear();
			}
		}

		public SocketCommand DeSocketQueue()
		{
			// The unlocked count check avoids taking the lock on an empty queue and is repeated
			// under the lock; null means nothing is waiting.
			if (mSocketQueue.Count > 0)
			{
				lock (mSocketQueue)
				{
					if (mSocketQueue.Count > 0)
					{
						return mSocketQueue.Dequeue();
					}
				}
			}
			
			return null;
		}
		
		private void NullSocketDispatcher(SocketCommand cmd)
		{
			
		}

		private void DispatchCommand(string command)
		{
			// Pong and PING_OK lines are only kept out of the log; they are still dispatched
			// below.
			if (command.StartsWith("_pong") || command.StartsWith("PING_OK"))
			{
				
			}
			else
			{
				Debug.Print(string.Format("接收到{0}", command));
			}
			
			InternalSocketDelegate func = null;
			
			string key = command;
			string value = null;
			
			int index;
			// Splits at the first space: "cmd a b" gives key "cmd" and value "a b", while "cmd "
			// and "cmd" both give a null value.
			if ((index = command.IndexOf(' ')) >= 0)
			{
				key = command.Substring(0, index);
				
				if (index + 1 < command.Length)
				{
					value = command.Substring(index + 1);
				}
			}
			
			if (key.Length == 0)
			{
				return;
			}
			
			// Keys starting with '!' or '_' do not advance the sequence; every other command does.
			if (key[0] != '!' && key[0] != '_')
			{
				mReconnectSeq++;
			}
			
			if (mSocketCommandDispatcher.TryGetValue(key, out func) && func != null)
			{
				func(value);
			}
			else
			{
				EnSocketQueue(key, value);
			}
		}
		
		private delegate void InternalSocketDelegate(string value);
		
		private void OnSetReconnectKey(string value)
		{
			// For example, "K 30" stores the key "K" and a window of 30 seconds; with only "K",
			// the window is left unchanged.
			string[] values = value.Split(new char[] { ' ' });
			
			if (values.Length > 0)
			{
				mRCKey.Length = 0;
				mRCKey.Append(values[0]);
			}
				
			if (values.Length > 1)
			{
				mReconnectMaxTime = Utility.ConvertToInt32(values[1], RECONNECT_DEFAULT_MAX_TIME);
			}
		}
		
		private void OnSetSequence(string value)
		{
			uint.TryParse(value, out mReconnectSeq);
		}
		
		private void OnReconnectOk(string value)
		{
			// Completes a reconnect: stops the window timer, resets the retry count and restarts
			// the timers that WillDisconnect stopped.
			mReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
			NetworkManager.Instance.mReconnectRetry = 0;
			NetworkManager.Instance.mConnectionState = ConnectionState.Connected;
			NetworkManager.Instance.mPingPong.StartKeepAlive();
			NetworkManager.Instance.mPingPong.StartPingPong();
			NetworkManager.Instance.mCallback.OnReconnected();
		}

		private void OnPong(string value)
		{
			mPingPong.ServerResponded();
		}
		
		private void OnPing(string value)
		{
			// Server pings count toward the sequence even though DispatchCommand skips '!' keys.
			mReconnectSeq++;
		}
	}
}

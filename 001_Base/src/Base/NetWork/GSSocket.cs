/*
 * Runs one TCP connection on its own background thread. Connect stores the target and starts the
 * thread, which connects with a timeout and then polls in a loop: it flushes queued writes, reads
 * any available bytes, and reports each event to an ISocketCallback. Write only adds data to a
 * queue that both sides lock, so callers never touch the stream. The loop can end only through an
 * exception, for example when Disconnect closes the stream. The thread then reports
 * WillDisconnect, closes the client and reports DidDisconnect with that exception.
 */
#define ENABLE_DEBUG_LOG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace Ixvirex.Networking
{
	internal sealed class GSSocket
	{
		public const int RECV_BUFFER_SIZE = 8192;
		
		private const int DEFAULT_CONNECT_TIMEOUT = Timeout.Infinite;
		
		private readonly TcpClient mTcpClient;
		/// <summary>
		/// Write fills this from caller threads and the socket thread drains it; both sides lock
		/// the queue itself.
		/// </summary>
		private readonly Queue<byte[]> mSocketWriteQueue = new Queue<byte[]>();
		
		private string mHost;
		private int mPort;
		private int mConnectTimeout;
		
		/// <summary>
		/// Not null once Connect has run; Disconnect(false) silences later events by swapping in
		/// the do-nothing callback.
		/// </summary>
		private ISocketCallback mCallback;
		
		private static readonly ISocketCallback DEFAULT_CALLBACK = new NullSocketCallback();

		public GSSocket(TcpClient tcpClient)
		{
			// A null argument gets a new, unconnected client.
			mTcpClient = tcpClient ?? new TcpClient();
		}

		public TcpClient TcpClient
		{
			get { return mTcpClient; }
		}
		
		public string Host
		{
			get { return mHost; }
		}
		
		public int Port
		{
			get { return mPort; }
		}
		
		public bool Connected
		{
			// Client is checked first, so a closed client whose Client may be null reads as not
			// connected.
			get { return mTcpClient.Client != null && mTcpClient.Connected; }
		}
		
		public void Connect(string host, int port, ISocketCallback callback, int connectTimeout)
		{
			// A socket that is already connected ignores the call and keeps its old host, port and
			// callback.
			if (Connected)
				return;
			
			mCallback = callback ?? DEFAULT_CALLBACK;
			mHost = host;
			mPort = port;
			// Zero or negative means wait without limit; for example, 1500 waits 1.5 s and 0 waits
			// forever.
			mConnectTimeout = connectTimeout > 0 ? connectTimeout : DEFAULT_CONNECT_TIMEOUT;
			
			Thread t = new Thread(SocketThreadProc);
			t.Name = "SocketThread #" + t.ManagedThreadId;
			// The object itself is passed as the thread argument because SocketThreadProc is
			// static.
			t.Start(this);
		}
		
		public void Disconnect(bool needCallback)
		{
			// The callback is silenced first, so the WillDisconnect and DidDisconnect that the
			// thread raises when its stream fails go to the null callback.
			if (!needCallback)
			{
				mCallback = DEFAULT_CALLBACK;
			}
			
			if (Connected)
			{
				// Closing the stream makes the polling thread's next stream access throw, which
				// ends its loop.
				mTcpClient.GetStream().Close();
			}
			
			mTcpClient.Close();
		}
		
		public void Write(byte[] data)
		{
			// Data written while not connected, including during the connect wait, is dropped
			// rather than queued.
			if (Connected)
			{
				lock (mSocketWriteQueue)
				{
					mSocketWriteQueue.Enqueue(data);
				}
			}
		}

		private static void SocketThreadProc(object param)
		{
			Debug.Print(string.Format("{0} started", Thread.CurrentThread.Name), Debug.LOG_PRIORITY_INFO);
			
			GSSocket target = param as GSSocket;
			
			TcpClient client = target.mTcpClient;
			Queue<byte[]> writeQueue = target.mSocketWriteQueue;
			
			Exception lastException = null;
			
			try
			{
				IAsyncResult connectAsyncResult = client.BeginConnect(target.mHost, target.mPort, null, null);
				
				// WaitOne returns false on timeout, and the pending connect is then abandoned with
				// a TimedOut SocketException.
				if (!connectAsyncResult.AsyncWaitHandle.WaitOne(target.mConnectTimeout, true))
				{
					throw new SocketException((int) SocketError.TimedOut);
				}
				
				NetworkStream stream = client.GetStream();
				
				int readByte;
				byte[] readBuffer = new byte[RECV_BUFFER_SIZE];
				
				target.mCallback.DidConnectToHost(client);
				
				while (true)
				{
					// Count is read without the lock as a cheap check; the inner loop checks it
					// again under the lock.
					if (writeQueue.Count > 0)
					{
						lock (writeQueue)
						{
							while (writeQueue.Count > 0)
							{
								byte[] writeBuffer = writeQueue.Dequeue();
								
								stream.Write(writeBuffer, 0, writeBuffer.Length);
								target.mCallback.DidSendData(client, writeBuffer.Length, writeBuffer);
							}
						}
					}
					
					if (stream.DataAvailable)
					{
						// Each read takes at most 8192 bytes and reuses the same buffer, so a
						// larger burst arrives over several callbacks and callbacks must copy
						// whatever they keep.
						if ((readByte = stream.Read(readBuffer, 0, RECV_BUFFER_SIZE)) > 0)
						{
							target.mCallback.DidReceiveData(client, readByte, readBuffer);
						}
					}
					
					// Sleeping 1 ms on each pass stops the poll loop from spinning.
					Thread.Sleep(1);
				}
			}
			catch (Exception exception)
			{
				lastException = exception;
			}
			finally
			{
				// Disconnect(true) sits between the two callbacks, so WillDisconnect sees the
				// client still open and DidDisconnect sees it closed.
				target.mCallback.WillDisconnect(client, lastException);
				target.Disconnect(true);
				target.mCallback.DidDisconnect(client, lastException);
			}
		}

		/// <summary>
		/// Do-nothing callback, used when none is given or when events are silenced.
		/// </summary>
		private sealed class NullSocketCallback : ISocketCallback
		{
			public void DidConnectToHost(TcpClient tcpClient)
			{
				
			}
			
			public void DidReceiveData(TcpClient tcpClient, int bytesRead, byte[] data)
			{
				
			}
			
			public void DidSendData(TcpClient tcpClient, int bytesWrite, byte[] data)
			{
				
			}

			public void WillDisconnect(TcpClient tcpClient, Exception exception)
			{
				
			}

			public void DidDisconnect(TcpClient tcpClient, Exception exception)
			{
				
			}
		}
	}
}

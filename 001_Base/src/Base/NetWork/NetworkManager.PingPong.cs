/*
 * Two timers drive health checks through the NetworkManager singleton. The keep-alive timer sends
 * "!ping" every 10 s. The ping timer sends a "_ping" probe every 2 s and pushes a started
 * Stopwatch for each probe. Each "_pong" from the server dequeues the oldest stopwatch to measure
 * the round trip and answers with "_PONG". More than four unanswered probes make the next tick
 * drop the socket.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Ixvirex.Networking
{
	public sealed partial class NetworkManager
	{
		private sealed class PingPong
		{
			private const int KEEP_ALIVE_INTERVAL = 10000;
			private const int PING_INTERVAL = 2000;
			private const int PING_TIMEOUT = 1000;
			private const int DISCONNECT_TIME = PING_INTERVAL * 4 + PING_TIMEOUT;
			
			private readonly Timer mKeepAliveTimer;
			private readonly Timer mPingPongTimer;
			
			private long mPingTime;
			private readonly Queue<Stopwatch> mPingQueue;

			public PingPong()
			{
				// Both timers are created idle, so nothing is sent until a Start method calls
				// Change.
				mPingPongTimer = new Timer(PingPongTick);
				mKeepAliveTimer = new Timer(KeepAliveTick);
				mPingQueue = new Queue<Stopwatch>();
				
				mPingTime = 0;
			}
			
			public void StartPingPong()
			{
				mPingTime = 0;
				mPingQueue.Clear();
				// A due time of 0 sends the first probe immediately, then one every 2000 ms.
				mPingPongTimer.Change(0, PING_INTERVAL);
			}
			
			public void StopPingPong()
			{
				mPingPongTimer.Change(Timeout.Infinite, Timeout.Infinite);
				// -1 is also what PingTime reports for a late probe, so a stopped pinger reads as
				// having no valid measurement.
				mPingTime = -1;
			}
			
			public void StartKeepAlive()
			{
				mKeepAliveTimer.Change(0, KEEP_ALIVE_INTERVAL);
			}
			
			public void StopKeepAlive()
			{
				mKeepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
			}
			
			private void KeepAliveTick(object stateInfo)
			{
				Instance.WriteSocket("!ping");
			}
			
			private void PingPongTick(object stateInfo)
			{
				// The check runs before enqueueing: probes go out at 0, 2, 4, 6 and 8 s, and if
				// none is answered the tick at 10 s sees 5 and terminates.
				if(mPingQueue.Count > 4)
				{
					Instance.TerminateSocketConnection(true);
					return;
				}
				
				lock (mPingQueue)
				{
					mPingQueue.Enqueue(Stopwatch.StartNew());
					// The probe carries the manager's current reconnect sequence number.
					Instance.WriteSocket("_ping 0 " + Instance.mReconnectSeq);
				}
			}
			
			public long PingTime
			{
				get
				{
					if (mPingQueue.Count > 0)
					{
						Stopwatch watch = null;
						try
						{
							// Peek can still find the queue empty if another thread dequeued after
							// the count check; that case is caught and treated as no pending
							// probe.
							watch = mPingQueue.Peek();
						}
						catch (InvalidOperationException)
						{
						}
						// If the oldest probe has waited more than 1000 ms, the result is -1
						// instead of the last measurement; for example, a probe 1200 ms old gives
						// -1.
						if ((watch != null && watch.ElapsedMilliseconds > PING_TIMEOUT))
						{
							return -1;
						}
					}

					return mPingTime;
				}
			}
			
			internal void ServerResponded()
			{
				if (mPingQueue.Count > 0)
				{
					lock (mPingQueue)
					{
						Stopwatch watch = mPingQueue.Dequeue();
						watch.Stop();
						mPingTime = watch.ElapsedMilliseconds;
						Instance.WriteSocket("_PONG " + mPingTime + " 0");
						
						// A reply slower than 1000 ms discards all pending stopwatches, so replies
						// to those probes later find an empty queue and are ignored.
						if (mPingTime > PING_TIMEOUT)
						{
							mPingQueue.Clear();
						}
					}
				}
			}
		}
	}
}

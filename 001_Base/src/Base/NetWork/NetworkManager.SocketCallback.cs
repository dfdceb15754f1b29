/*
 * Turns socket-thread events into manager state changes. On connect, it resets the receive buffers
 * and then either asks the server to resume the session or declares the connection up. Incoming
 * bytes are decoded as UTF-8 and split into newline-terminated commands for DispatchCommand. On
 * disconnect, it stops the pinger and lets TryConnectToServer choose the next server or a
 * reconnect. The GSSocket thread invokes these methods.
 */
#define ENABLE_DEBUG_LOG

using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Ixvirex.Networking
{
	public sealed partial class NetworkManager
	{
		private sealed class SocketCallback : ISocketCallback
		{
			private const int RECV_BUFFER_SIZE = 16384;
			
			private readonly MemoryStream mMemoryStream;
			private readonly StringBuilder mRecvData;
			private readonly Encoding mEncoding;
			
			public SocketCallback()
			{
				mMemoryStream = new MemoryStream(RECV_BUFFER_SIZE);
				mRecvData = new StringBuilder();
				// Because the replacement string is empty, invalid bytes decode to nothing instead
				// of a replacement character.
				mEncoding = Encoding.GetEncoding(Encoding.UTF8.BodyName, new EncoderReplacementFallback(string.Empty), new DecoderReplacementFallback(string.Empty));
			}

			public void DidConnectToHost(TcpClient tcpClient)
			{
				Debug.Print("connected to host " + tcpClient.Client.RemoteEndPoint, Debug.LOG_PRIORITY_INFO);

				// Clears leftovers from an earlier connection so a half-received command is not
				// joined to new data.
				mRecvData.Length = 0;
				mMemoryStream.SetLength(0);
				
				Instance.mServerEndPoint = tcpClient.Client.RemoteEndPoint as IPEndPoint;
				Instance.mServerParamQueue.Clear();
				
				// With a reconnect key, a reconnect sends "!RCi" with the key and sequence and
				// stays Reconnecting until "!RCOK" arrives; otherwise the connection counts as a
				// fresh one.
				if (Instance.mConnectionState == ConnectionState.Reconnecting && Instance.mRCKey.Length > 0)
				{
					Instance.WriteSocket("!RCi " + Instance.mRCKey + " " + Instance.mReconnectSeq);
				}
				else
				{
					Instance.mReconnectRetry = 0;
					Instance.mConnectionState = ConnectionState.Connected;
					Instance.mCallback.OnConnected();
				}
			}
			
			public void DidReceiveData(TcpClient tcpClient, int bytesRead, byte[] data)
			{
				int valueIndex = 0;
				
				//將讀取到的資料寫到一個暫存的stream，每回收到資料都把暫存的cache做一次處理
				mMemoryStream.Write(data, 0, bytesRead);
				
				int offsetIndex;
				int cacheLength = (int) mMemoryStream.Length;
				int useCacheLength;
				
				byte[] cache = mMemoryStream.GetBuffer();
				
			    // Only the first useCacheLength bytes are decoded now; the bytes after them are
			    // moved to the front of the stream below and decoded with the next read.
			    useCacheLength = Utility.GetUTF8ByteCount(cache, 0, cacheLength);
				
				mRecvData.Append(mEncoding.GetChars(cache, 0, useCacheLength));
				
				string valueData = mRecvData.ToString();
				
				// Each '\n' ends one command; for example, "a\nbc\nd" dispatches "a" and "bc" and
				// leaves "d" in mRecvData for later.
				while ((offsetIndex = valueData.IndexOf('\n', valueIndex)) >= 0)
				{
					Instance.DispatchCommand(valueData.Substring(valueIndex, offsetIndex - valueIndex));
					valueIndex = offsetIndex + 1;
				}
				
				// Removes only the dispatched text and its newlines, so an unterminated tail waits
				// for more data.
				mRecvData.Remove(0, valueIndex);
				
				
				int restCacheLength = cacheLength - useCacheLength;
				
				// Shifts the undecoded bytes to the start of the buffer: with 10 cached and 8
				// decoded, bytes 8-9 move to 0-1 and the length becomes 2.
				Array.Copy(cache, useCacheLength, cache, 0, restCacheLength);
				
				mMemoryStream.SetLength(restCacheLength);
			}
			
			public void DidSendData(TcpClient tcpClient, int bytesWrite, byte[] data)
			{
				string send = Encoding.UTF8.GetString(data);
				// Skips the serial digit that WriteSocket puts first, so the keep-alive and ping
				// filters see the command itself.
				string log = send.Substring(1);
				
				if (log.StartsWith("!ping") || log.StartsWith("_ping") || log.StartsWith("_PONG"))
				{
					return;
				}
				
				Debug.Print("送出" + send, Debug.LOG_PRIORITY_INFO2);
			}

			public void WillDisconnect(TcpClient tcpClient, Exception exception)
			{
				// The timers are stopped here because TerminateSocketConnection(true) leaves them
				// running for this callback to stop.
				Instance.mPingPong.StopKeepAlive();
				Instance.mPingPong.StopPingPong();
			}

			public void DidDisconnect(TcpClient tcpClient, Exception exception)
			{
				Debug.Print("disconnect because " + exception, Debug.LOG_PRIORITY_ERROR);
				// Moves on to the next queued server, a reconnect attempt, or a final
				// OnDisconnect, depending on what TryConnectToServer finds.
				Instance.TryConnectToServer();
			}
		}
	}
}

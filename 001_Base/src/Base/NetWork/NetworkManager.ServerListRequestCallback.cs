/*
 * Collects the server-list HTTP response body in memory. When loading finishes, it parses the body
 * into the manager's server queue and starts connecting. Any failure ends the HTTP side and
 * reports a disconnect to the client.
 */
#define ENABLE_DEBUG_LOG

using System;
using System.IO;
using System.Net;

namespace Ixvirex.Networking
{
	public sealed partial class NetworkManager
	{
		private sealed class ServerListRequestCallback : IHttpWebRequestCallback
		{
			private MemoryStream mMemoryStream;
			
			public void DidReceiveResponse(HttpWebRequest request, HttpWebResponse response)
			{
				// A new buffer is made for each response; the helper calls this before any
				// DidReceiveData.
				mMemoryStream = new MemoryStream(4096);
			}
			
			public void DidReceiveData(HttpWebRequest request, int bytesRead, byte[] data)
			{
				mMemoryStream.Write(data, 0, bytesRead);
			}

			public void DidFinishLoading(HttpWebRequest request)
			{
				try
				{
					// Rewinds so the JSON reader starts at the first byte written.
					mMemoryStream.Position = 0;
					
					if (Instance.ParseServerList(mMemoryStream))
					{
						// Silences and aborts the finished request before the socket attempts
						// begin.
						Instance.TerminateServerListRequest(false);
						Instance.TryConnectToServer();
					}
					else
					{
						throw new Exception("wrong server list data");
					}
				}
				catch (Exception exception)
				{
					Debug.Print("server list fail because " + exception.Message, Debug.LOG_PRIORITY_ERROR);
					Instance.EndConnection(1, false);
					// Parse failures, including exceptions thrown by ParseServerList, are reported
					// as Unknow, while a failed request is reported as ServerList.
					Instance.mCallback.OnDisconnect(DisconnectReason.Unknow);
				}
				finally
				{
					mMemoryStream.Close();
					mMemoryStream = null;
				}
			}

			public void DidConnectFail(HttpWebRequest request, Exception exception)
			{
				Debug.Print("didConnectFail " + exception.Message, Debug.LOG_PRIORITY_ERROR);
				Instance.EndConnection(1, false);
				Instance.mCallback.OnDisconnect(DisconnectReason.ServerList);
			}
		}
	}
}

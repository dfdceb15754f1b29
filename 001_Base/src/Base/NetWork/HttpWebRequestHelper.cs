/*
 * Runs one blocking HttpWebRequest on its own thread and streams the response to an
 * IHttpWebRequestCallback. The order is DidReceiveResponse, then DidReceiveData for each chunk
 * read, then DidFinishLoading, or DidConnectFail if any step throws. Disconnect aborts the request
 * and can swap in a do-nothing callback so the thread's later events are ignored.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Ixvirex.Networking
{
	public sealed class HttpWebRequestHelper
	{
		private const uint INTERNAL_BUFFER_SIZE = 8192;
		
		private HttpWebRequest mHttpWebRequest;
		private IHttpWebRequestCallback mCallback;
		
		private static readonly IHttpWebRequestCallback DEFAULT_CALLBACK = new NullHttpCallback();

		public HttpWebRequestHelper(HttpWebRequest request, IHttpWebRequestCallback callback)
		{
			mHttpWebRequest = request;
			// A null callback becomes the shared do-nothing one, so the thread never has to check
			// for null.
			mCallback = callback ?? DEFAULT_CALLBACK;
		}
		
		public void Disconnect(bool needCallback)
		{
			if (!needCallback)
			{
				mCallback = DEFAULT_CALLBACK;
			}
			
			if (mHttpWebRequest != null)
			{
				// Aborting makes the thread's blocked GetResponse or Read throw, and that failure
				// goes to whichever callback is set at that moment.
				mHttpWebRequest.Abort();
			}
			
			mHttpWebRequest = null;
		}
		
		public static void StartRequest(HttpWebRequestHelper helper)
		{
			Thread t = new Thread(HttpRequestThreadProc);
			t.Name = "HttpThread #" + t.ManagedThreadId;
			
			// The helper is passed as the thread argument because the thread procedure is static;
			// nothing waits for the thread to finish.
			t.Start(helper);
		}
		
		private static void HttpRequestThreadProc(object param)
		{
			HttpWebRequestHelper target = param as HttpWebRequestHelper;
			HttpWebRequest request = target.mHttpWebRequest;
			HttpWebResponse response = null;
			
			try
			{
				response = request.GetResponse() as HttpWebResponse;
				Stream readStream = response.GetResponseStream();
				
				target.mCallback.DidReceiveResponse(request, response);
								
				int readByte;
				byte[] readBuffer = new byte[INTERNAL_BUFFER_SIZE];
				
				while ((readByte = readStream.Read(readBuffer, 0, readBuffer.Length)) > 0)
				{
					// The same 8192-byte buffer is reused for every chunk, so only the first
					// bytesRead bytes are valid and a callback must copy them before returning.
					target.mCallback.DidReceiveData(request, readByte, readBuffer);
				}
				
				response.Close();
				readStream.Close();
				
				target.mCallback.DidFinishLoading(request);
			}
			catch (Exception exception)
			{
				// Exceptions thrown by the callbacks themselves also land here, including any from
				// DidFinishLoading.
				target.mCallback.DidConnectFail(request, exception);
			}
			finally
			{
				// This closes the response on the failure path; on success it has already been
				// closed.
				if (response != null)
				{
					response.Close();
				}
			}
		}

		private sealed class NullHttpCallback : IHttpWebRequestCallback
		{
			public void DidReceiveResponse(HttpWebRequest request, HttpWebResponse response)
			{
				
			}
			
			public void DidReceiveData(HttpWebRequest request, int bytesRead, byte[] data)
			{
				
			}
			
			public void DidFinishLoading(HttpWebRequest request)
			{
				
			}
			
			public void DidConnectFail(HttpWebRequest request, Exception exception)
			{
				
			}
		}
	}
}

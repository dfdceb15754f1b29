/*
 * Callbacks the owner of an HTTP request implements to hear of the response, each chunk of data,
 * completion, or a failed connection.
 */
using System;
using System.Net;

namespace Ixvirex.Networking
{
	public interface IHttpWebRequestCallback
	{
		void DidReceiveResponse(HttpWebRequest request, HttpWebResponse response);
		void DidReceiveData(HttpWebRequest request, int bytesRead, byte[] data);
		void DidFinishLoading(HttpWebRequest request);
		void DidConnectFail(HttpWebRequest request, Exception exception);
	}
}

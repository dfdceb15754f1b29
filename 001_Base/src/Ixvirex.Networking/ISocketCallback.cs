/*
 * Internal callbacks around a TcpClient: connecting, each read or write with its byte count, and
 * the moments just before and after a disconnect, with an exception.
 */
using System;
using System.Net.Sockets;

namespace Ixvirex.Networking
{
	internal interface ISocketCallback
	{
		void DidConnectToHost(TcpClient tcpClient);
		void DidReceiveData(TcpClient tcpClient, int bytesRead, byte[] data);
		void DidSendData(TcpClient tcpClient, int bytesWrite, byte[] data);
		void WillDisconnect(TcpClient tcpClient, Exception exception);
		void DidDisconnect(TcpClient tcpClient, Exception exception);
	}
}

/*
 * Four connection stages, Disconnected as 0, then Connecting, Connected and Reconnecting.
 */
namespace Ixvirex.Networking
{
	public enum ConnectionState
	{
		Disconnected = 0,
		Connecting,
		Connected,
		Reconnecting
	}
}

/*
 * Named causes a disconnect can be tagged with, ending with Unknow.
 */
namespace Ixvirex.Networking
{
	public enum DisconnectReason
	{
		Broken,
		Reconnect,
		ServerList,
		Unknow
	}
}

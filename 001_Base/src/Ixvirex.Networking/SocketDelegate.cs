/*
 * Handler type that receives one SocketCommand.
 */
namespace Ixvirex.Networking
{
	public delegate void SocketDelegate(SocketCommand cmd);
}

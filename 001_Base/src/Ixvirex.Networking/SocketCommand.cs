/*
 * Key and optional value of one server command, queued by NetworkManager for the caller to poll.
 */
namespace Ixvirex.Networking
{
	public sealed class SocketCommand
	{
		private string mKey;
		private string mValue;
		
		internal SocketCommand(string key, string value)
		{
			mKey = key;
			mValue = value;
		}
		
		public string Key
		{
			get { return mKey; }
		}
		
		public string Value
		{
			get { return mValue; }
		}

		public override string ToString()
		{
			return mKey + " " + mValue;
		}
	}
}

/*
 * Internal helpers that turn loosely typed values into an int or bool, falling back to a default.
 * A third helper counts how many bytes of a UTF-8 buffer end on a whole character, so a character
 * split at the end can wait for the next read.
 */
namespace Ixvirex.Networking
{
	internal static class Utility
	{
		public static int ConvertToInt32(object value, int defaultValue)
		{
			int result;
			
			if (value is int)
			{
				return (int) value;
			}
			
			if (value is bool)
			{
				return (bool) value ? 1 : 0;
			}
			
			if (value != null && int.TryParse(value.ToString(), out result))
			{
				return result;
			}
			
			return defaultValue;
		}
		
		public static bool ConvertToBool(object value, bool defaultValue)
		{
			bool result;
			
			if (value is bool)
			{
				return (bool) value;
			}
			
			if (value != null && bool.TryParse(value.ToString(), out result))
			{
				return result;
			}
			
			// A string that is not "true" or "false" falls through to the int rules, so "1" gives
			// true and "0" gives false; unparsable input gives the default.
			return ConvertToInt32(value, defaultValue ? 1 : 0) != 0;
		}
		
		//回傳從offset起完整UTF-8字元的byte數, 被切斷的最後一個字元留到下次
		public static int GetUTF8ByteCount(byte[] data, int offset, int count)
		{
			int end = offset + count;
			int start = end - 1;
			
			// Steps back from the last byte over at most three continuation bytes (10xxxxxx) to
			// find the lead byte of the final character.
			while (start >= offset && start > end - 4 && (data[start] & 0xC0) == 0x80)
			{
				start--;
			}
			
			if (start < offset)
			{
				return count;
			}
			
			int lead = data[start];
			int length = lead < 0x80 ? 1 : lead >= 0xF0 ? 4 : lead >= 0xE0 ? 3 : lead >= 0xC0 ? 2 : 1;
			
			// Example: a buffer ending E4 B8 puts start on E4, whose length is 3; end - start is
			// 2, so the count stops just before E4. A complete final character returns count
			// unchanged.
			return end - start < length ? start - offset : count;
		}
	}
}

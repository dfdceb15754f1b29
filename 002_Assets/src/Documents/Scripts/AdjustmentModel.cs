/*
 * Adds comma thousands separators to an integer string; text that is not an integer comes back
 * unchanged.
 */
using System.Globalization;

public static class AdjustmentModel
{
	/// <summary>
	/// 1234567 -> 1,234,567
	/// </summary>
	public static string FormatNumber(string _number)
	{
		long number;
		if (!long.TryParse(_number, out number))
		{
			return _number;
		}
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}
}

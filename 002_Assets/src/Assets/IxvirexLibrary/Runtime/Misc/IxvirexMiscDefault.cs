/*
 * Same members as IxvirexMiscAndroid with no native calls: Unity's systemMemorySize in megabytes,
 * an empty Enc and a PreGetAdId that does nothing.
 */
using UnityEngine;
	
internal static class IxvirexMiscDefault
{
    internal static long AvailableMemorySize
    {
        get
        {
            return SystemInfo.systemMemorySize;
        }
    }
	
	internal static string Enc
	{
		get
		{
			return string.Empty;
		}
	}
	
	internal static void PreGetAdId()
	{
	}
}

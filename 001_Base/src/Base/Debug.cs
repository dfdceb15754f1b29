/*
 * Sends log messages to the Unity console and picks the Unity call from an integer priority.
 */
using System;
using System.Diagnostics;

namespace Ixvirex
{
	internal static class Debug
	{
		public const int LOG_PRIORITY_INFO = 0;
		public const int LOG_PRIORITY_DEBUG = 1;
		public const int LOG_PRIORITY_WARNING = 2;
		public const int LOG_PRIORITY_ERROR = 3;
		public const int LOG_PRIORITY_EXCEPTION = 4;
		public const int LOG_PRIORITY_INFO2 = 5;
		
		/// <summary>
		/// The condition is checked at each call site, so calls and their arguments drop out
		/// entirely in files that do not define ENABLE_DEBUG_LOG.
		/// </summary>
		[Conditional("ENABLE_DEBUG_LOG")]
		internal static void Print(string message, int priority = LOG_PRIORITY_DEBUG)
		{
			switch (priority)
			{
				case LOG_PRIORITY_WARNING://暫時處理錯誤, 但必需記下, 快不行才有可能造成嚴重錯誤
					UnityEngine.Debug.LogWarning(message);
					break;
				case LOG_PRIORITY_ERROR://無法處理錯誤, 有無法繼續執行的危險, 如連不上Socket
					UnityEngine.Debug.LogError(message);
					break;
				case LOG_PRIORITY_EXCEPTION://超嚴重的錯誤, 只允許return
					UnityEngine.Debug.LogException(new Exception(message));
					break;
				// INFO, DEBUG, INFO2 and any unrecognized number all end up here as plain log
				// entries.
				default:
					UnityEngine.Debug.Log(message);
					break;
			}
		}
	}
}

using System.Runtime.CompilerServices;

namespace StarBoss
{
	/// <summary>
	/// Every call is a no-op: messages, caller name and file path are all discarded.
	/// </summary>
	public static class Logger
	{
		public static void Log(object message, [CallerMemberName] string caller = "", [CallerFilePath] string filePath = "")
		{
		}

		public static void LogWarning(object message, [CallerMemberName] string caller = "", [CallerFilePath] string filePath = "")
		{
		}
	}
}

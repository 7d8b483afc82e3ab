using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace StarBoss
{
	/// <summary>
	/// Writes each message to the engine's log as "[File.Caller] message", the file named without
	/// folder or extension.
	/// </summary>
	public static class Logger
	{
		public static void Log(object message, [CallerMemberName] string caller = "", [CallerFilePath] string filePath = "")
		{
			Debug.Log($"[{Path.GetFileNameWithoutExtension(filePath)}.{caller}] {message}");
		}

		public static void LogWarning(object message, [CallerMemberName] string caller = "", [CallerFilePath] string filePath = "")
		{
			Debug.LogWarning($"[{Path.GetFileNameWithoutExtension(filePath)}.{caller}] {message}");
		}
	}
}

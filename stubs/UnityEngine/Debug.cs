// Stand-in for Unity 4's UnityEngine.Debug (engine host, not rebuilt): prints to the console with its level.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		// (level, message) for every log line: level is "Log", "Warning", "Error" or "Exception".
		public static event Action<string, string> logged;

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }

		static void Write(string level, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine("[" + level + "] " + text);
			logged?.Invoke(level, text);
		}
	}
}

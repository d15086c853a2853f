using UnityEngine;

namespace GameConfig
{
	public enum LogLevel
	{
		debug,
		info,
		error
	}

	/// <summary>
	/// Writes the messages of one level to the console, with the colour they are marked in.
	/// </summary>
	public class Logger
	{
		private readonly LogLevel myLevel;

		public Logger(LogLevel level)
		{
			myLevel = level;
		}

		public void log(string color, string text)
		{
			Debug.Log("[" + myLevel + "] <" + color + "> " + text);
		}
	}
}

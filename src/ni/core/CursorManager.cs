using System;
using System.Collections.Generic;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// The mouse cursor's pictures, read from the art by name; the first is shown.
	/// </summary>
	public class CursorManager
	{
		private readonly List<Texture> myFrames = new List<Texture>();

		public void readCursorTextures(List<String> frames)
		{
			myFrames.Clear();
			foreach (String frame in frames)
			{
				myFrames.Add(Resources.Load<Texture>("Textures/" + frame));
			}
		}
	}

	/// <summary>
	/// Exceptions the game caught and went on after, written to the error log.
	/// </summary>
	public class ErrorManager
	{
		private readonly List<Exception> myExceptions = new List<Exception>();

		public void registerException(Exception exception, string message)
		{
			myExceptions.Add(exception);
			Debug.LogError(message + exception);
		}
	}
}

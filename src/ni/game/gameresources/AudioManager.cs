using System.Collections.Generic;
using UnityEngine;

namespace ni.game.gameresources
{
	/// <summary>
	/// Keeps what plays. There is no sound device: starting a sound only logs it.
	/// </summary>
	public class AudioManager
	{
		private readonly List<string> myPlayedSounds = new List<string>();

		public void playSound(string name, bool loop, int channel, bool stopOthers)
		{
			if (stopOthers)
			{
				myPlayedSounds.Clear();
			}
			myPlayedSounds.Add(name);
			Debug.Log("[audio] sound " + name + (loop ? " (loop)" : ""));
		}

		public List<string> getPlayedSounds()
		{
			return myPlayedSounds;
		}
	}
}

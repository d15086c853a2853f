using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.gameresources
{
	/// <summary>
	/// Keeps what plays. There is no sound device: starting a sound only logs it. The music's
	/// position follows the frame clock; a track's length comes from its data beside it.
	/// </summary>
	public class AudioManager
	{
		private readonly List<string> myPlayedSounds = new List<string>();
		private Str myMusicName;
		private string myMusicFolder;
		private bool myMusicLoop;
		private bool myMusicPlaying;
		private float myMusicTime;
		private float myMusicLength;

		public void playSound(string name, bool loop, int channel, bool stopOthers = false)
		{
			if (stopOthers)
			{
				myPlayedSounds.Clear();
			}
			myPlayedSounds.Add(name);
			Debug.Log("[audio] sound " + name + (loop ? " (loop)" : ""));
		}

		/// <summary>
		/// Stops every sound: none plays any more.
		/// </summary>
		public void stopAllSounds()
		{
			myPlayedSounds.Clear();
			Debug.Log("[audio] sounds stopped");
		}

		/// <summary>
		/// Stops the music and puts it back to its start.
		/// </summary>
		public void stopMusic(bool fadeOut)
		{
			myMusicPlaying = false;
			myMusicTime = 0f;
			Debug.Log("[audio] music stopped");
		}

		public List<string> getPlayedSounds()
		{
			return myPlayedSounds;
		}
	
		/// <summary>
		/// Plays a track of a folder; the track already set resumes where it was.
		/// </summary>
		public void playMusic(Str name, bool loop, string folder)
		{
			if (name != myMusicName || folder != myMusicFolder)
			{
				myMusicName = name;
				myMusicFolder = folder;
				myMusicTime = 0f;
				JsonSerializer data = JsonSerializer.createFromTextFile(Str.create(folder + "/" + name), false);
				myMusicLength = data == null ? 0f : data.getFloat("length", 0f);
			}
			myMusicLoop = loop;
			myMusicPlaying = true;
			Debug.Log("[audio] music " + folder + "/" + name + (loop ? " (loop)" : ""));
		}

		/// <summary>
		/// Pauses or resumes the music, keeping its position.
		/// </summary>
		public void setMusicPlaying(bool playing)
		{
			myMusicPlaying = playing && myMusicName != null;
		}

		/// <summary>
		/// Whether the music stands: paused, played to its end, or none set.
		/// </summary>
		public bool isMusicStopped()
		{
			return !myMusicPlaying;
		}

		/// <summary>
		/// The part of the track played, from 0 to 1.
		/// </summary>
		public float getMusicPosition()
		{
			return myMusicLength > 0f ? myMusicTime / myMusicLength : 0f;
		}

		public void setMusicPosition(float position)
		{
			myMusicTime = Mathf.Clamp01(position) * myMusicLength;
		}

		/// <summary>
		/// The track's length in seconds.
		/// </summary>
		public float getMusicLength()
		{
			return myMusicLength;
		}

		public Str getMusicName()
		{
			return myMusicName;
		}

		public string getMusicFolder()
		{
			return myMusicFolder;
		}

		public void update(float deltaTime)
		{
			if (!myMusicPlaying)
			{
				return;
			}
			myMusicTime += deltaTime;
			if (myMusicLength > 0f && myMusicTime >= myMusicLength)
			{
				myMusicTime = myMusicLoop ? myMusicTime - myMusicLength : myMusicLength;
				myMusicPlaying = myMusicLoop;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GameConfig;
using ni.game.gameresources.events;

namespace User
{
	/// <summary>
	/// The players and their saved values, kept in one file. The folder is the PROGRAM_SAVE_DIR
	/// environment variable when set, else the user's local application data.
	/// </summary>
	public class UserProfile
	{
		private const string FLAG_PREFIX = "FLAG_";
		private Dictionary<string, Dictionary<string, string>> myPlayers = new Dictionary<string, Dictionary<string, string>>();
		private string myCurrentPlayer;
		private bool myNoProfileMode;

		public UserProfile()
		{
			string file = getSaveFile();
			if (File.Exists(file))
			{
				SaveData data = JsonSerializer.Deserialize<SaveData>(File.ReadAllText(file));
				myPlayers = data.players;
				myCurrentPlayer = data.current;
			}
		}

		public static string getSaveFile()
		{
			string folder = System.Environment.GetEnvironmentVariable("PROGRAM_SAVE_DIR");
			if (string.IsNullOrEmpty(folder))
			{
				folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Program");
			}
			return Path.Combine(folder, "profile.json");
		}

		/// <summary>
		/// Whether the players' save file is there already.
		/// </summary>
		public bool createProfilesIfNotExist()
		{
			return File.Exists(getSaveFile());
		}

		/// <summary>
		/// Writes the save file for the first time; throws when it cannot be written.
		/// </summary>
		public void deploySaveFile()
		{
			save(true);
		}

		/// <summary>
		/// From now on the players live only while the game runs: nothing is saved.
		/// </summary>
		public void switchToNoProfileMode()
		{
			myNoProfileMode = true;
		}

		/// <summary>
		/// The player who played last, or null before the first.
		/// </summary>
		public string getLastPlayerName()
		{
			return myCurrentPlayer;
		}

		public string getCurrentPlayerName()
		{
			return myCurrentPlayer;
		}

		public bool isCreated()
		{
			return myCurrentPlayer != null;
		}

		public string getName()
		{
			return myCurrentPlayer;
		}

		/// <summary>
		/// Adds the player if new, makes it the current one and tells the game.
		/// </summary>
		public void setCurrentPlayer(string name)
		{
			if (!myPlayers.ContainsKey(name))
			{
				myPlayers.Add(name, new Dictionary<string, string>());
			}
			myCurrentPlayer = name;
			GameContext.eventRouter.fireEvent(new PlayerChangedEvent());
		}

		/// <summary>
		/// Makes the player of that name, new or known, the current one and saves; an empty name
		/// is refused.
		/// </summary>
		public bool changePlayer(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				return false;
			}
			setCurrentPlayer(name.Trim());
			save(false);
			return true;
		}

		public int getNumberOfPlayers()
		{
			return myPlayers.Count;
		}

		/// <summary>
		/// The players in the order they were added.
		/// </summary>
		public string getPlayerByInd(int index)
		{
			return new List<string>(myPlayers.Keys)[index];
		}

		private Dictionary<string, string> values()
		{
			if (myCurrentPlayer == null)
			{
				throw new InvalidOperationException("No player");
			}
			return myPlayers[myCurrentPlayer];
		}

		/// <summary>
		/// The values a key belongs to: another player's when it begins with that player's name
		/// ("Ann_SHOP_POINTS"), else the current player's.
		/// </summary>
		private Dictionary<string, string> values(string key)
		{
			foreach (KeyValuePair<string, Dictionary<string, string>> player in myPlayers)
			{
				if (player.Key != myCurrentPlayer && key.StartsWith(player.Key + "_"))
				{
					return player.Value;
				}
			}
			return values();
		}

		public void setStringValue(string key, string value)
		{
			values(key)[key] = value;
		}

		public string getStringValue(string key)
		{
			string value;
			return myCurrentPlayer != null && values(key).TryGetValue(key, out value) ? value : null;
		}

		public void setIntValue(string key, int value)
		{
			setStringValue(key, value.ToString());
		}

		public int getIntValue(string key)
		{
			int value;
			return int.TryParse(getStringValue(key), out value) ? value : 0;
		}

		public void setBoolValue(string key, bool value)
		{
			setStringValue(key, value ? "true" : "false");
		}

		public bool getBool(string key, bool defaultValue)
		{
			string value = getStringValue(key);
			return value == null ? defaultValue : value == "true";
		}

		public void setFlag(string name, bool value)
		{
			setBoolValue(FLAG_PREFIX + name, value);
		}

		public bool isFlagSet(string name)
		{
			return getBool(FLAG_PREFIX + name, false);
		}

		/// <summary>
		/// Writes the file at once, whether or not the caller asks to wait for it.
		/// </summary>
		public void save(bool wait)
		{
			if (myNoProfileMode)
			{
				return;
			}
			string file = getSaveFile();
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			SaveData data = new SaveData();
			data.players = myPlayers;
			data.current = myCurrentPlayer;
			File.WriteAllText(file, JsonSerializer.Serialize(data));
		}

		private class SaveData
		{
			public string current { get; set; }
			public Dictionary<string, Dictionary<string, string>> players { get; set; }
		}
	}
}

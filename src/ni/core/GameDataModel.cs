using System;
using System.Collections.Generic;
using System.Globalization;
using ni.game.briefings;
using ni.serialization;
using ni.utils.str;

namespace ni.core
{
	/// <summary>
	/// The game's data read from Resources: levels, comics, briefings and level sounds.
	/// </summary>
	public class GameDataModel
	{
		private static readonly Str str_DataComics = Str.create("Data/Comics");
		private static readonly Str str_DataLevelSounds = Str.create("Data/levelSounds");

		/// <summary>
		/// The comic of that name in its group (Resources/Data/Comics.json), or null.
		/// </summary>
		public Comics getComics(Str group, Str name)
		{
			JsonSerializer groupData = JsonSerializer.createFromTextFile(str_DataComics, true).getObject(group.String);
			JsonSerializer.Array pages = groupData == null ? null : groupData.getArray(name.String);
			return pages == null ? null : new Comics(pages);
		}

		/// <summary>
		/// The briefing of that name (Resources/Data/Briefings/&lt;name&gt;.json): a level's or a map's
		/// foreword and afterword comics and its dialogs; null when it has none.
		/// </summary>
		public JsonSerializer getBriefing(Str name)
		{
			return JsonSerializer.createFromTextFile(Str.create("Data/Briefings/" + name.String), false);
		}

		/// <summary>
		/// The ambient sounds a level repeats from its start (Resources/Data/levelSounds.json).
		/// </summary>
		public List<LevelSoundData> getRepeatingLevelSounds()
		{
			JsonSerializer.Array items = JsonSerializer.createFromTextFile(str_DataLevelSounds, true).getArray("repeatingLevelSounds");
			List<LevelSoundData> sounds = new List<LevelSoundData>();
			for (int i = 0; i < items.size(); i++)
			{
				sounds.Add(new LevelSoundData(items.getItem(i)));
			}
			return sounds;
		}

		private JsonSerializer myLevels;

		private JsonSerializer getLevels()
		{
			if (myLevels == null)
			{
				myLevels = JsonSerializer.createFromTextFile(Str.create("Data/levels"), true);
			}
			return myLevels;
		}

		/// <summary>
		/// The level of that number, from 1, or null past the last.
		/// </summary>
		public LevelData getLevelData(int levelNum)
		{
			JsonSerializer.Array levels = getLevels().getArray("levels");
			return levelNum < 1 || levelNum > levels.size() ? null : new LevelData(levels.getItem(levelNum - 1));
		}

		/// <summary>
		/// The place of a resource in the level's resource slots, or -1 for none.
		/// </summary>
		public int getResourceOrder(Str name)
		{
			return (int)getLevels().getObject("resourceOrder").getFloat(name.String, -1);
		}
	}

	/// <summary>
	/// A level's data: its three-star time in seconds and the amounts of its variables.
	/// </summary>
	public class LevelData
	{
		public readonly int ThreeStarsLevelTime;
		private readonly JsonSerializer myVariables;

		public LevelData(JsonSerializer data)
		{
			ThreeStarsLevelTime = (int)data.getFloat("ThreeStarsLevelTime", 0);
			myVariables = data.getObject("variables");
		}

		/// <summary>
		/// The variable's amount, or null when the level has none.
		/// </summary>
		public IComparable getVariableValue(Str name)
		{
			string value = myVariables.getString(name.String, null);
			return value == null ? null : float.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}

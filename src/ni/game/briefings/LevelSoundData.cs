using ni.serialization;
using ni.utils.str;

namespace ni.game.briefings
{
	/// <summary>
	/// A sound a level repeats, at a random delay between MinTime and MaxTime milliseconds, from
	/// its start until its variable reaches the number of entities with its role (or label), or
	/// SpecialValue when that is above 0.
	/// </summary>
	public class LevelSoundData
	{
		public readonly Str Role;
		public readonly Str Label;
		public readonly Str SoundKey;
		public readonly Str VariableName;
		public readonly int SpecialValue;
		public readonly int MinTime;
		public readonly int MaxTime;

		public LevelSoundData(JsonSerializer data)
		{
			Role = data.getStr("Role");
			Label = data.getStr("Label");
			SoundKey = data.getStr("SoundKey");
			VariableName = data.getStr("VariableName");
			SpecialValue = (int)data.getFloat("SpecialValue", 0);
			MinTime = (int)data.getFloat("MinTime", 0);
			MaxTime = (int)data.getFloat("MaxTime", 0);
		}
	}
}

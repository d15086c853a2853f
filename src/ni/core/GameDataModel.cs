using ni.game.briefings;
using ni.serialization;
using ni.utils.str;

namespace ni.core
{
	/// <summary>
	/// The game's data read from Resources: levels and comics.
	/// </summary>
	public class GameDataModel
	{
		private static readonly Str str_DataComics = Str.create("Data/Comics");

		/// <summary>
		/// The comic of that name in its group (Resources/Data/Comics.json), or null.
		/// </summary>
		public Comics getComics(Str group, Str name)
		{
			JsonSerializer groupData = JsonSerializer.createFromTextFile(str_DataComics, true).getObject(group.String);
			JsonSerializer.Array pages = groupData == null ? null : groupData.getArray(name.String);
			return pages == null ? null : new Comics(pages);
		}
	}
}

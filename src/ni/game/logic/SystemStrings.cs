using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// Names the framework and the game share: sequences, variable groups, resource paths.
	/// </summary>
	public static class SystemStrings
	{
		public static readonly Str str_idle0 = Str.create("idle0");
		public static readonly Str str_idle1 = Str.create("idle1");
		public static readonly Str str_resource = Str.create("resource");
		public static readonly Str str_whitePixelPath = Str.create("Textures/white");
	}
}

/*
 * Lists fifteen scene names as Str values, rebuilt on every call, in a fixed order that starts
 * with park and ends with tropics. Any index into the result depends on that order, so inserting a
 * name shifts every later index.
 */
namespace GameConfig
{
	public static class SceneNames {



		public static ni.utils.str.Str[] GetSceneNames() {
			return new ni.utils.str.Str[]
			{
				ni.utils.str.Str.create("park"),
				ni.utils.str.Str.create("Dracula_Lobby"),
				ni.utils.str.Str.create("cave"),
				ni.utils.str.Str.create("city"),
				ni.utils.str.Str.create("fields"),
				ni.utils.str.Str.create("forest"),
				ni.utils.str.Str.create("ice"),
				ni.utils.str.Str.create("mirror"),
				ni.utils.str.Str.create("sand"),
				ni.utils.str.Str.create("sea"),
				ni.utils.str.Str.create("snow"),
				ni.utils.str.Str.create("swamp"),
				ni.utils.str.Str.create("theme_menu"),
				ni.utils.str.Str.create("theme_menu2"),
				ni.utils.str.Str.create("tropics")
			};
		}
	}

}

/*
 * Static table of the parameters each UI element kind accepts, mapping a kind name to a map from
 * parameter name to type name. The static constructor fills two kinds, multiline with 13
 * parameters and buttonBase with 5, each typed by one of the str_int, str_float, str_string or
 * str_bool names.
 */
namespace GameConfig
{
	public class UiParamDefinitions
	{
		/// <summary>
		/// Public and mutable, so entries can also be added after the two that the static
		/// constructor puts in.
		/// </summary>
		public static global::Emotion.HashMap<ni.utils.str.Str, global::Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str>> paramsMap = new global::Emotion.HashMap<ni.utils.str.Str, global::Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str>>();
		/// <summary>
		/// These names are the type values stored in paramsMap; field initializers run before the
		/// static constructor body, so they are already set when it uses them.
		/// </summary>
		public static readonly ni.utils.str.Str str_int = ni.utils.str.Str.create("int");
		public static readonly ni.utils.str.Str str_float = ni.utils.str.Str.create("float");
		public static readonly ni.utils.str.Str str_string = ni.utils.str.Str.create("string");
		public static readonly ni.utils.str.Str str_bool = ni.utils.str.Str.create("bool");
		public static readonly ni.utils.str.Str str_multiline = ni.utils.str.Str.create("multiline");
		public static readonly ni.utils.str.Str str_buttonBase = ni.utils.str.Str.create("buttonBase");
		static UiParamDefinitions()
		{
			// Keys are parameter names; for example, Width maps to str_float and size_x maps to
			// str_int.
			global::Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str> multilineParams = new global::Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str>();
			multilineParams.put(ni.utils.str.Str.create("size_x"), UiParamDefinitions.str_int);
			multilineParams.put(ni.utils.str.Str.create("size_y"), UiParamDefinitions.str_int);
			multilineParams.put(ni.utils.str.Str.create("Width"), UiParamDefinitions.str_float);
			multilineParams.put(ni.utils.str.Str.create("Height"), UiParamDefinitions.str_float);
			multilineParams.put(ni.utils.str.Str.create("minWidth"), UiParamDefinitions.str_float);
			multilineParams.put(ni.utils.str.Str.create("minHeight"), UiParamDefinitions.str_float);
			multilineParams.put(ni.utils.str.Str.create("myTexturePath"), UiParamDefinitions.str_string);
			multilineParams.put(ni.utils.str.Str.create("resName"), UiParamDefinitions.str_string);
			multilineParams.put(ni.utils.str.Str.create("sequenceName"), UiParamDefinitions.str_string);
			multilineParams.put(ni.utils.str.Str.create("myWidths"), UiParamDefinitions.str_string);
			multilineParams.put(ni.utils.str.Str.create("myHeights"), UiParamDefinitions.str_string);
			multilineParams.put(ni.utils.str.Str.create("myUVX"), UiParamDefinitions.str_string);
			multilineParams.put(ni.utils.str.Str.create("myUVY"), UiParamDefinitions.str_string);
			// Registered under the multiline kind name, so a lookup goes by kind first and then by
			// parameter.
			UiParamDefinitions.paramsMap.put(UiParamDefinitions.str_multiline, multilineParams);
			// Button parameters: myBlockRepeatedClick is the only bool, and the rest are strings.
			global::Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str> buttonParams = new global::Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str>();
			buttonParams.put(ni.utils.str.Str.create("buttonAction"), UiParamDefinitions.str_string);
			buttonParams.put(ni.utils.str.Str.create("hoverSound"), UiParamDefinitions.str_string);
			buttonParams.put(ni.utils.str.Str.create("clickSound"), UiParamDefinitions.str_string);
			buttonParams.put(ni.utils.str.Str.create("myBlockRepeatedClick"), UiParamDefinitions.str_bool);
			buttonParams.put(ni.utils.str.Str.create("myKeyCode"), UiParamDefinitions.str_string);
			UiParamDefinitions.paramsMap.put(UiParamDefinitions.str_buttonBase, buttonParams);
		}
	}
}

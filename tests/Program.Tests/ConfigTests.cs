using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using GameConfig;
using ni.utils.str;
using Xunit;

namespace Tests
{
	public class ConfigTests
	{
		[Fact]
		public void ConfigValuesLoadEveryKeyAndAgreeByName()
		{
			Assert.Equal(60000, ConfigValues.NewbieMode3StarsExtraTime());
			Assert.Equal(ConfigValues.NewbieMode3StarsExtraTime(), ConfigValues.GetInt("NewbieMode3StarsExtraTime"));
			Assert.Equal(2f, ConfigValues.CharacterSpeed());
			Assert.Equal(ConfigValues.BoosterProductionSpeedAmulet(), ConfigValues.GetFloat("booster_productionspeed_amulet"));
			Assert.Same(Str.create("worker"), ConfigValues.WorkerMAName());
			Assert.Same(ConfigValues.WorkerMAName(), ConfigValues.GetString(Str.create("WorkerMAName")));
			Assert.Equal(0, ConfigValues.GetInt("CharacterSpeed"));
			Assert.Null(ConfigValues.GetString("no such key"));
			Assert.False(ConfigValues.GetBool("no such key"));

			// Every key ConfigValues reads is present in the shipped config with a usable value.
			foreach (MethodInfo getter in typeof(ConfigValues).GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (getter.GetParameters().Length == 0 && getter.ReturnType != typeof(void))
				{
					object value = getter.Invoke(null, null);
					Assert.True(value != null && !value.Equals(0) && !value.Equals(0f), getter.Name + " is not configured");
				}
			}
		}

		[Fact]
		public void GameTables()
		{
			Assert.Equal("7", LevelNumbers.GetLevelNumberName(7));
			Assert.Equal("150", LevelNumbers.GetLevelNumberName(150));
			Assert.Equal("-3", LevelNumbers.GetLevelNumberName(-3));
			Assert.Equal("7", LevelNumbers.GetLevelNumberName(7, true));

			string[] times = LevelTimes.GetLevelTimes();
			Assert.Equal(15, times.Length);
			Assert.All(times, t => Assert.Matches(new Regex("^[0-9]{2}:[0-5][0-9]$"), t));
			Assert.Equal("02:07", times[3]);

			Str[] scenes = SceneNames.GetSceneNames();
			Assert.Equal(15, scenes.Length);
			Assert.Same(Str.create("Dracula_Lobby"), scenes[1]);
			Assert.NotSame(scenes, SceneNames.GetSceneNames());
			Assert.Equal(new[] { "Art_1", "Art_2", "Art_3", "Art_4", "Art_5", "Art_6", "Art_7" }, ArtNames.GetArtNames());
			CursorAnimations.GetCursorFrames().Clear();
			Assert.Equal(new[] { "cursor0_idle0" }, CursorAnimations.GetCursorFrames());

			Emotion.d<Str, Str> multiline = UiParamDefinitions.paramsMap.B(UiParamDefinitions.str_multiline);
			Assert.Same(UiParamDefinitions.str_int, multiline.B(Str.create("size_x")));
			Assert.Same(UiParamDefinitions.str_float, multiline.B(Str.create("minHeight")));
			Assert.Same(UiParamDefinitions.str_string, multiline.B(Str.create("myUVY")));
			Emotion.d<Str, Str> button = UiParamDefinitions.paramsMap.B(UiParamDefinitions.str_buttonBase);
			Assert.Same(UiParamDefinitions.str_bool, button.B(Str.create("myBlockRepeatedClick")));
			Assert.Same(UiParamDefinitions.str_string, button.B(Str.create("buttonAction")));
			Assert.Null(UiParamDefinitions.paramsMap.B(Str.create("slider")));
		}

		[Fact]
		public void HsvColorClampsComparesHashesAndPrints()
		{
			HsvColor clamped = new HsvColor(400f, 1.5f, -0.2f);
			Assert.Equal(new[] { 360f, 1f, 0f }, new[] { clamped.Hue, clamped.Saturation, clamped.Value });
			Assert.Equal(0f, new HsvColor(-5f, 0f, 0f).Hue);

			HsvColor a = new HsvColor(0.5f, 0.25f, 1f);
			Assert.True(a == new HsvColor(0.5f, 0.25f, 1f));
			Assert.True(a != new HsvColor(0.5f, 0.25f, 0.5f));
			Assert.False(a.Equals("HSV"));
			Assert.Equal(502600, a.GetHashCode());

			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				Assert.Equal("HSV(0.500,0.250,1.000)", a.ToString());
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}

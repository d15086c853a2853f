/*
 * Checks the typed config getters against lookup by key name. It also checks that every public
 * static getter taking no parameters returns a configured, non-zero value.
 */
using System.Reflection;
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
			// A float key read as an int gives 0, and a missing key gives null as a string or
			// false as a bool.
			Assert.Equal(0, ConfigValues.GetInt("CharacterSpeed"));
			Assert.Null(ConfigValues.GetString("no such key"));
			Assert.False(ConfigValues.GetBool("no such key"));

			// Every key ConfigValues reads is present in the shipped config with a usable value.
			foreach (MethodInfo getter in typeof(ConfigValues).GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (getter.GetParameters().Length == 0 && getter.ReturnType != typeof(void))
				{
					object value = getter.Invoke(null, null);
					// A null, an int 0 or a float 0 each counts as not configured.
					Assert.True(value != null && !value.Equals(0) && !value.Equals(0f), getter.Name + " is not configured");
				}
			}
		}
	}
}

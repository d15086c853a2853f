using ni.utils.str;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// Starts the framework and the game.
	/// </summary>
	public class BaseBootManager : MonoBehaviour
	{
		public static readonly Str str_DataWindows_options = Str.create("Data/Windows/options");

		public static void quit()
		{
			Application.Quit();
		}
	}
}

// Stand-in for UnityEngine's Screen: the window's size in pixels, which the host may set.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1024;

		public static int height { get; set; } = 768;
	}
}

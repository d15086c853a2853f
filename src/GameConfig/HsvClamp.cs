namespace GameConfig
{
	/// <summary>
	/// Clamps for colour components: hue to [0, 360], the others to [0, 1].
	/// </summary>
	public static class HsvClamp
	{
		public static float clampHue(float hue)
		{
			return UnityEngine.Mathf.Clamp(hue, 0f, 360f);
		}

		public static float clampComponent(float component)
		{
			return UnityEngine.Mathf.Clamp01(component);
		}
	}
}

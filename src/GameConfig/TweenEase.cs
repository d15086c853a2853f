namespace GameConfig
{
	/// <summary>
	/// Maps a tween's progress in [0, 1] to its eased progress.
	/// </summary>
	public delegate float TweenEase(float t);

	public static class EaseFunctions
	{
		public static readonly TweenEase OutTween = t => 1f - (1f - t) * (1f - t);
	}

	public static class EaseCurves
	{
		public static readonly TweenEase InTween = t => t * t;
	}
}

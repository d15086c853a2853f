namespace GameConfig
{
	/// <summary>
	/// Maps a tween's progress in [0, 1] to its eased progress.
	/// </summary>
	public delegate float TweenEase(float t);
}

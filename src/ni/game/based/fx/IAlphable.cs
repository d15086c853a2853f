namespace ni.game.based.fx
{
	/// <summary>
	/// Anything whose transparency a tween can drive.
	/// </summary>
	public interface IAlphable
	{
		float getAlpha();
		void setAlpha(float alpha);
	}
}

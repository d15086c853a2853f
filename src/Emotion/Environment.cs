namespace Emotion
{
	/// <summary>
	/// The world a behaviour tree runs in, handed to every runner.
	/// </summary>
	public class Environment
	{
	}

	public interface IEntity
	{
	}
}

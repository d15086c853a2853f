namespace D
{
	/// <summary>
	/// A game entity: what behaviour trees and the level's logic act on.
	/// </summary>
	public class Entity : Emotion.IEntity
	{
	}
}

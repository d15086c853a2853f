using ni.utils.str;
using UnityEngine;

namespace ni.game.spots
{
	/// <summary>
	/// A place of the level's walking graph, at a depth layer; a blocked one is walked through
	/// only when no other way is left.
	/// </summary>
	public class SpotNode
	{
		public Vector2 Position;
		public float myLayer;
		private bool myBlocked;

		public SpotNode(Vector2 position, float layer)
		{
			Position = position;
			myLayer = layer;
		}

		public bool isBlocked()
		{
			return myBlocked;
		}

		public void setBlocked(bool blocked)
		{
			myBlocked = blocked;
		}
	}

	/// <summary>
	/// A named point of an object, as an offset from its position.
	/// </summary>
	public class Dot
	{
		public readonly Str myName;
		public readonly float myX;
		public readonly float myY;

		public Dot(Str name, float x, float y)
		{
			myName = name;
			myX = x;
			myY = y;
		}
	}
}

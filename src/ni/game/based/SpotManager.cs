using ni.game.spots;
using UnityEngine;

namespace ni.game.based
{
	public static class SpotManager
	{
		/// <summary>
		/// The current level's spot nearest the point, by its position on the screen.
		/// </summary>
		public static SpotNode findNearestSpot(Vector3 point)
		{
			SpotNode nearest = null;
			float minDist = float.MaxValue;
			foreach (SpotNode spot in ((EELevelObject)LevelObject.getLevelObject()).getSpotGraph().getValues())
			{
				float dist = (spot.Position - new Vector2(point.x, point.y)).sqrMagnitude;
				if (dist < minDist)
				{
					nearest = spot;
					minDist = dist;
				}
			}
			return nearest;
		}
	}
}

using GameConfig;

namespace ni.game.based
{
	/// <summary>
	/// The level being played; the one created last is the current one.
	/// </summary>
	public class LevelObject : BaseObject
	{
		private static LevelObject ourLevelObject;
		private int myLevelNum;

		protected override void init()
		{
			base.init();
			ourLevelObject = this;
		}

		public static LevelObject getLevelObject()
		{
			return ourLevelObject;
		}

		public void setLevelNum(int levelNum)
		{
			myLevelNum = levelNum;
		}

		public int getLevelNum()
		{
			return myLevelNum;
		}
	}

	public class EELevelObject : LevelObject
	{
		/// <summary>
		/// A level's number as the player sees it.
		/// </summary>
		public static string getLevelTitle(int levelNum)
		{
			return LevelNumbers.GetLevelNumberName(levelNum);
		}
	}
}

namespace ni.game.based.ui
{
	/// <summary>
	/// A mesh of three parts side by side, numbered from 1: two ends and a middle, each of its
	/// own width; applyModifications builds it at the widths set.
	/// </summary>
	public class Multiline : BaseObject
	{
		private readonly float[] myPartWidths = new float[4];
		private float myWindowWidth;

		public void setPartWidth(int part, float width)
		{
			myPartWidths[part] = width;
		}

		public float getPartWidth(int part)
		{
			return myPartWidths[part];
		}

		public void applyModifications()
		{
			myWindowWidth = 0;
			foreach (float width in myPartWidths)
			{
				myWindowWidth += width;
			}
		}

		/// <summary>
		/// The width of the mesh as last built.
		/// </summary>
		public float getWindowWidth()
		{
			return myWindowWidth;
		}
	}
}

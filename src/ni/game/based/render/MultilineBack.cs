using System.Linq;
using ni.utils.str;

namespace ni.game.based.render
{
	/// <summary>
	/// A stretchable background: border segments (myWidths, myHeights) around a content area.
	/// </summary>
	public class MultilineBack : BaseObject
	{
		public float[] myWidths = new float[0];
		public float[] myHeights = new float[0];
		private Str myTexture;
		private float myContentWidth;
		private float myContentHeight;
		private float myWidth;
		private float myHeight;

		public void setTexture(Str texture)
		{
			myTexture = texture;
		}

		public Str getTexture()
		{
			return myTexture;
		}

		public void setContentSize(float width, float height)
		{
			myContentWidth = width;
			myContentHeight = height;
			buildMesh();
		}

		public void buildMesh()
		{
			myWidth = myContentWidth + myWidths.Sum();
			myHeight = myContentHeight + myHeights.Sum();
		}

		/// <summary>
		/// Shows the built size: the object's scale is the back's width and height.
		/// </summary>
		public void applyModifications()
		{
			transform.localScale = new UnityEngine.Vector3(myWidth, myHeight, 1);
		}

		public float getWindowWidth()
		{
			return myWidth;
		}

		public float getWindowHeight()
		{
			return myHeight;
		}
	}
}

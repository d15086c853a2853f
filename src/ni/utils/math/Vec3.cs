/*
 * A vector of three doubles read through getters, and the squared distance between two of them.
 */
namespace ni.utils.math
{
	public class Vec3
	{
		private double myX;
		private double myY;
		private double myZ;

		public void set(double x, double y, double z)
		{
			myX = x;
			myY = y;
			myZ = z;
		}

		public double getX() { return myX; }
		public double getY() { return myY; }
		public double getZ() { return myZ; }
	}

	public static class VectorMath
	{
		/// <summary>
		/// The square root is left out, which is enough for comparing distances: (0,0,0) to (1,2,2)
		/// gives 9.
		/// </summary>
		public static double distanceSqr(Vec3 a, Vec3 b)
		{
			double dx = a.getX() - b.getX();
			double dy = a.getY() - b.getY();
			double dz = a.getZ() - b.getZ();
			return dx * dx + dy * dy + dz * dz;
		}
	}
}

// Stand-in for UnityEngine's Bounds: an axis-aligned box by its centre and size, plain arithmetic.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents
		{
			get { return size * 0.5f; }
		}

		public Vector3 min
		{
			get { return center - extents; }
		}

		public Vector3 max
		{
			get { return center + extents; }
		}

		/// <summary>
		/// Grows the box to hold the other one too.
		/// </summary>
		public void Encapsulate(Bounds other)
		{
			Vector3 low = Vector3.Min(min, other.min);
			Vector3 high = Vector3.Max(max, other.max);
			center = (low + high) * 0.5f;
			size = high - low;
		}
	}
}

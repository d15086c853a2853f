namespace ni.utils
{
	/// <summary>
	/// A fixed number of slots; a slot past the end can be neither read nor written.
	/// </summary>
	public class FixedSlotArray<T>
	{
		private readonly T[] mySlots;

		public FixedSlotArray(int size)
		{
			mySlots = new T[size];
		}

		public void setBit(int index, T value)
		{
			mySlots[index] = value;
		}

		public int size()
		{
			return mySlots.Length;
		}
	}

	public static class ZUtils
	{
		public const int MILLISECONDS_IN_SECOND = 1000;
	}
}

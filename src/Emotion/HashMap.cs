using System.Collections.Generic;

namespace Emotion
{
	/// <summary>
	/// A dictionary whose get of a missing key, a null key included, gives the default value.
	/// </summary>
	public class HashMap<K, V> : Dictionary<K, V>
	{
		public V get(K key)
		{
			V v;
			if (key == null || !TryGetValue(key, out v))
			{
				return default(V);
			}
			return v;
		}

		public void put(K key, V value)
		{
			this[key] = value;
		}
	}
}

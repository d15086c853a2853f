namespace Emotion
{
	public class d<K, V> : HashMap<K, V>
	{
		public void a(K key, V value) { put(key, value); }
		public V B(K key) { return get(key); }
	}
}

using System.IO;
using ni.utils.str;
using UnityEngine;

namespace ni.game.gameresources
{
	/// <summary>
	/// A loaded resource.
	/// </summary>
	public class Asset<T> where T : Object
	{
		private readonly T myObject;

		public Asset(T obj)
		{
			myObject = obj;
		}

		public T get()
		{
			return myObject;
		}
	}

	/// <summary>
	/// Loads the game's resources and copies them out to files.
	/// </summary>
	public class ResourceManager
	{
		public Asset<T> getAsset<T>(Str path) where T : Object
		{
			return new Asset<T>(Resources.Load<T>(path.String));
		}

		/// <summary>
		/// Writes a resource's data to a file.
		/// </summary>
		public void copyResourceToFile(Str path, string file)
		{
			File.WriteAllText(file, Resources.Load<TextAsset>(path.String).text);
		}
	}
}

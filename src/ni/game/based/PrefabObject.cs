using System;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// An object holding an instance of a prefab: a Unity object made from Prefabs/&lt;name&gt;,
	/// which names the Unity components it carries.
	/// </summary>
	public class PrefabObject : BaseObject
	{
		private GameObject myPrefabInstance;

		public void setFromResource(Str path)
		{
			JsonSerializer prefab = JsonSerializer.createFromTextFile(path, true);
			myPrefabInstance = new GameObject(prefab.getString("name", path.String));
			myPrefabInstance.transform.SetParent(transform, false);
			JsonSerializer.Array components = prefab.getArray("components");
			for (int i = 0; i < components.size(); i++)
			{
				myPrefabInstance.AddComponent(typeof(GameObject).Assembly.GetType(components.getString(i), true));
			}
		}

		public GameObject getPrefabInstance()
		{
			return myPrefabInstance;
		}
	}
}

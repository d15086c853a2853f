using ni.serialization;
using UnityEngine;

namespace ni.camera.effects
{
	/// <summary>
	/// A full-screen camera effect: finds its shader when it wakes, keeps a material of it and
	/// pushes its fields to the material each frame; its fields save to and load from JSON.
	/// </summary>
	public abstract class BaseCameraEffect : MonoBehaviour, ISerializable
	{
		protected Shader shader;
		protected Material material;

		public abstract void updateOnAwake();

		public abstract void updateShader();

		public void Awake()
		{
			updateOnAwake();
			material = new Material(shader);
		}

		public void Update()
		{
			if (material != null)
			{
				updateShader();
			}
		}

		public Material getMaterial()
		{
			return material;
		}

		public virtual void onCreated()
		{
			Update();
		}

		public virtual void serialize(JsonSerializer serializer)
		{
			serializer.add("enabled", enabled);
		}

		public void unSerialize(JsonSerializer serializer)
		{
			_unSerializeImpl(serializer, true);
		}

		protected virtual void _unSerializeImpl(JsonSerializer serializer, bool callOnCreated)
		{
			enabled = serializer.getBool("enabled", true);
			if (callOnCreated)
			{
				onCreated();
			}
		}
	}
}

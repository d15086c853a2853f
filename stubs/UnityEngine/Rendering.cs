// Stand-in for UnityEngine's Shader, Material, Texture and Camera: names, sizes and property values kept in memory, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every name is found; the same name gives the same shader.
	/// </summary>
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> ourShaders = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		public static Shader Find(string name)
		{
			Shader shader;
			if (!ourShaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				ourShaders[name] = shader;
			}
			return shader;
		}
	}

	/// <summary>
	/// Keeps what is set; reading a property never set gives 0 or clear.
	/// </summary>
	public class Material : Object
	{
		private readonly Dictionary<string, float> myFloats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> myColors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public void SetFloat(string name, float value)
		{
			myFloats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			myFloats.TryGetValue(name, out value);
			return value;
		}

		public void SetColor(string name, Color value)
		{
			myColors[name] = value;
		}

		public Color GetColor(string name)
		{
			Color value;
			myColors.TryGetValue(name, out value);
			return value;
		}
	}

	/// <summary>
	/// A picture's data: only its size is kept.
	/// </summary>
	public class Texture : Object
	{
		public int width { get; set; }

		public int height { get; set; }
	}
}

namespace UnityEngine
{
	/// <summary>
	/// The camera the game is seen through: only its orthographic size is kept; nothing is drawn.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
	}
}

// Stand-in for UnityEngine's Time, Debug, Resources and TextAsset: a clock the host drives, the console, files beside the program.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The frame clock. Nothing advances it by itself: the host (or a test) calls advance once a
	/// frame, or sets the values directly.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; set; }

		public static float time { get; set; }

		public static int frameCount { get; set; }

		/// <summary>
		/// Seconds of the frame clock, as the real time since start in a game the host plays
		/// frame by frame.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return time; }
		}

		public static void advance(float dt)
		{
			deltaTime = dt;
			time += dt;
			frameCount++;
		}
	}

	/// <summary>
	/// Log goes to standard output, LogWarning and LogError to standard error. Lines are not
	/// drawn.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + text(message));
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		private static string text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}

	public class TextAsset : Object
	{
		private readonly string myText;

		public TextAsset(string text)
		{
			myText = text;
		}

		public string text
		{
			get { return myText; }
		}

		public override string ToString()
		{
			return myText;
		}
	}

	public static class Resources
	{
		private static readonly string[] ourTextExtensions = { ".json", ".txt" };

		/// <summary>
		/// Text assets are Resources/&lt;path&gt;.json, or else .txt, under the program's folder; a
		/// texture is a blank picture of the "width" and "height" such a file gives. Anything else,
		/// or a missing file, gives null.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			bool texture = typeof(T) == typeof(Texture);
			if (!texture && !typeof(T).IsAssignableFrom(typeof(TextAsset)))
			{
				return null;
			}
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string extension in ourTextExtensions)
			{
				string file = basePath + extension;
				if (File.Exists(file))
				{
					Object asset = texture ? loadTexture(file) : new TextAsset(File.ReadAllText(file));
					asset.name = Path.GetFileName(path);
					return (T)asset;
				}
			}
			return null;
		}

		private static Texture loadTexture(string file)
		{
			System.Text.Json.JsonElement size = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			return new Texture { width = size.GetProperty("width").GetInt32(), height = size.GetProperty("height").GetInt32() };
		}
	}
}

using System.Collections.Generic;
using System.Text.Json;
using System.Text.RegularExpressions;
using ni.utils.str;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// Texts of one language from Resources/Locale/&lt;language&gt;.json, keyed with their percent
	/// signs. A key the language lacks shows as itself.
	/// </summary>
	public class Locale
	{
		private static readonly Regex myKeyPattern = new Regex("%[^%\\s]+%");
		private readonly Dictionary<string, string> myTexts = new Dictionary<string, string>();

		public Locale(string language)
		{
			TextAsset asset = Resources.Load<TextAsset>("Locale/" + language);
			if (asset != null)
			{
				myTexts = JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
			}
		}

		public string getText(Str key)
		{
			string text;
			return myTexts.TryGetValue(key.String, out text) ? text : key.String;
		}

		/// <summary>
		/// Replaces every %KEY% inside the text.
		/// </summary>
		public string localize(string text)
		{
			return text == null ? null : myKeyPattern.Replace(text, m => getText(Str.create(m.Value)));
		}
	}
}

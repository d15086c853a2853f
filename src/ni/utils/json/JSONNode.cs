using System.Text.Json;
using System.Text.Json.Nodes;

namespace ni.utils.json
{
	/// <summary>
	/// One value of a JSON document; Value is its text (a number or bool as written, a string
	/// unquoted).
	/// </summary>
	public class JSONNode
	{
		private readonly JsonNode myNode;

		public JSONNode(JsonNode node)
		{
			myNode = node;
		}

		public string Value
		{
			get
			{
				if (myNode == null)
				{
					return null;
				}
				JsonValue value = myNode as JsonValue;
				if (value != null && value.GetValueKind() == JsonValueKind.String)
				{
					return value.GetValue<string>();
				}
				return myNode.ToJsonString();
			}
		}
	}
}

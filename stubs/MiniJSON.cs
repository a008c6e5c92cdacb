// Stand-in for MiniJSON, the small JSON reader that Unity projects carry: Json.Deserialize, handing on
// to System.Text.Json. Objects come back as IDictionary, arrays as IList, whole numbers as long, other
// numbers as double; text that is not JSON gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return Convert(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> members = new Dictionary<string, object>();
					foreach (JsonProperty member in element.EnumerateObject())
					{
						members[member.Name] = Convert(member.Value);
					}
					return members;
				case JsonValueKind.Array:
					List<object> items = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						items.Add(Convert(item));
					}
					return items;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long whole;
					return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}

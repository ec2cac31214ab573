// Stand-in for the MiniJSON library: Json.Deserialize gives Dictionary<string, object>,
// List<object>, string, long, double, bool or null, handing the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string aJson)
		{
			if (aJson == null) return null;
			try
			{
				using (JsonDocument tDoc = JsonDocument.Parse(aJson)) return Convert(tDoc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement aElement)
		{
			switch (aElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> tDict = new Dictionary<string, object>();
					foreach (JsonProperty tP in aElement.EnumerateObject()) tDict[tP.Name] = Convert(tP.Value);
					return tDict;
				case JsonValueKind.Array:
					List<object> tList = new List<object>();
					foreach (JsonElement tE in aElement.EnumerateArray()) tList.Add(Convert(tE));
					return tList;
				case JsonValueKind.String: return aElement.GetString();
				case JsonValueKind.Number:
					long tLong;
					// Here 1e5 gives the double 100000; MiniJSON picks long whenever no '.'
					// appears and so gives 0.
					return aElement.TryGetInt64(out tLong) ? (object)tLong : aElement.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

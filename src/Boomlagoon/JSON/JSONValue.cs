/*
 * One JSON value: Type says which of Str, Number, Obj or Array holds it.
 */
namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }

		internal JSONValue(JSONValueType type)
		{
			Type = type;
		}

		internal JSONValue(string str) : this(JSONValueType.String)
		{
			Str = str;
		}

		internal JSONValue(double number) : this(JSONValueType.Number)
		{
			Number = number;
		}

		internal JSONValue(JSONObject obj) : this(JSONValueType.Object)
		{
			Obj = obj;
		}

		internal JSONValue(JSONArray array) : this(JSONValueType.Array)
		{
			Array = array;
		}
	}
}

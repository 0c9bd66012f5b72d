/*
 * A JSON array: its values in order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> values = new List<JSONValue>();

		public int Length
		{
			get { return values.Count; }
		}

		internal void Add(JSONValue value)
		{
			values.Add(value);
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

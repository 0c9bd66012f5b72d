/*
 * Names the six kinds of JSON value; Boolean covers both true and false.
 */
namespace Boomlagoon.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null,
	}
}

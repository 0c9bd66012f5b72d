/*
 * Wraps the list of posts as a named state record. GetStateName gives its key, ToLogString prints
 * one line per post, and Clone hands out a copy.
 */
using System.Collections.Generic;

namespace TabTale
{
    public class StagramStateData : IStateData
    {
        public List<StagramItemData> items = new List<StagramItemData>();

        public StagramStateData()
        { }

        public string GetStateName()
        {
            return "StagramState";
        }

        public string ToLogString()
        {
            string str = "StagramStateData: ";
            foreach (StagramItemData item in items)
            {
                str += item.ToString() + "\n";
            }

            return str;
        }

        public IStateData Clone()
        {
			// The copy gets its own new List, so adding or removing posts in one leaves the
			// other's list untouched.
			return new StagramStateData
		{
					items = new List<StagramItemData>(items.Clone())
		};
        }
    }
}

/*
 * Holds one feed post: a stored picture's file name, its like count, a time string and a flag that
 * chooses which item layout shows it. Clone builds a new instance with the same four field values,
 * and ToString formats them for logs.
 */
using System;


namespace TabTale
{
	public class StagramItemData : ICloneable
	{
		public string imageUrl;
		public int peopleLikeNum;
		public string time;
        public bool isCommonMessage;

        public StagramItemData(string imageUrl, int peoplelikeNum, string time, bool isCommonMessage)
		{
			this.imageUrl = imageUrl;
			this.peopleLikeNum = peoplelikeNum;
			this.time = time;
            this.isCommonMessage = isCommonMessage;
		}

		public StagramItemData ()
		{

		}

		public object Clone ()
		{
			return new StagramItemData {imageUrl = imageUrl, 
										peopleLikeNum = peopleLikeNum, 
										time = time,
                                        isCommonMessage = isCommonMessage };
		}

		public override string ToString ()
		{
			// isCommonMessage is left out of the log text.
			return string.Format ("[ItemData: ImageUrl={0}, peoplelikeNum={1}, time={2}]", imageUrl, peopleLikeNum, time);
		}
	}
}

/*
 * The game's saved records: one text value per key, for example "GameLuanchTimes" -> "3" or
 * "dress_save" -> a JSON array. GameRecordStateModel reads and writes them and turns numbers,
 * flags and times into text and back.
 */
using System.Collections.Generic;
using TabTale;

namespace TabTale.Zenmenia
{
	public class GameRecordStateData : IStateData
	{
		public Dictionary<string, string> records = new Dictionary<string, string>();
	}
}

// Stand-in for the publisher SDK's state models: every model's state record is kept in one database
// file, Application.persistentDataPath/DB/game.db, a JSON object keyed by the model type's name (each
// record as LitJson writes it); a model reads its record on construction, Save writes it back.
using System.IO;
using System.Text.Json.Nodes;
using LitJson;
using UnityEngine;

namespace TabTale
{
	public interface IStateData
	{
	}

	public class StateModel<T> where T : IStateData, new()
	{
		protected T _data;

		public StateModel()
		{
			JsonNode record = ReadDatabase()[GetType().Name];
			if (record != null)
				_data = JsonMapper.ToObject<T>(record.ToJsonString());
			if (_data == null)
				_data = new T();
		}

		public void Save()
		{
			JsonObject database = ReadDatabase();
			database[GetType().Name] = JsonNode.Parse(JsonMapper.ToJson(_data));
			Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
			File.WriteAllText(DatabasePath, database.ToJsonString());
		}

		static JsonObject ReadDatabase()
		{
			return File.Exists(DatabasePath) ? (JsonObject)JsonNode.Parse(File.ReadAllText(DatabasePath)) : new JsonObject();
		}

		static string DatabasePath
		{
			get { return Path.Combine(Application.persistentDataPath, "DB", "game.db"); }
		}
	}
}

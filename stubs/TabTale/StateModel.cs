// Stand-in for the publisher SDK's state models: the state record is kept as JSON (LitJson) in a file under
// Application.persistentDataPath named after the model type; it is read on construction, Save writes it.
using System.IO;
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
			string path = FilePath;
			if (File.Exists(path))
				_data = JsonMapper.ToObject<T>(File.ReadAllText(path));
			if (_data == null)
				_data = new T();
		}

		public void Save()
		{
			File.WriteAllText(FilePath, JsonMapper.ToJson(_data));
		}

		string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, GetType().Name + ".json"); }
		}
	}
}

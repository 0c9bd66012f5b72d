// Stand-in for the publisher SDK's modality manager: Add shows a popup by name (Resources.Load, instantiated
// under the GameObject named "DialogCanvas" and activated); AppModalView.Close destroys it. IsModalPresent is
// true while one is open; ShownNames lists every popup shown (for tests to check).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public enum IModalMaskType
	{
		Masked,
	}

	public class AppModalHandle
	{
		public readonly string name;
		public readonly IModalMaskType maskType;

		public AppModalHandle(string name, IModalMaskType maskType)
		{
			this.name = name;
			this.maskType = maskType;
		}
	}

	public interface IModalityManager
	{
		bool IsModalPresent { get; }
		void Add(AppModalHandle handle, bool showNow, bool closeOthers);
	}

	public class ModalityManager : IModalityManager
	{
		readonly List<AppModalView> open = new List<AppModalView>();
		readonly List<string> shownNames = new List<string>();

		public IList<string> ShownNames
		{
			get { return shownNames; }
		}

		public bool IsModalPresent
		{
			get
			{
				open.RemoveAll(view => view == null);
				return open.Count > 0;
			}
		}

		// The two flags are accepted and not used: every popup opens at once, on top of the others.
		public void Add(AppModalHandle handle, bool showNow, bool closeOthers)
		{
			GameObject prefab = Resources.Load<GameObject>(handle.name);
			if (prefab == null)
			{
				Debug.LogError("[ModalityManager] no popup named " + handle.name);
				return;
			}

			GameObject canvas = GameObject.Find("DialogCanvas");
			GameObject popup = canvas != null
				? Object.Instantiate(prefab, canvas.transform)
				: Object.Instantiate(prefab);

			AppModalView view = popup.GetComponent<AppModalView>();
			if (view == null)
				view = popup.AddComponent<AppModalView>();
			view.manager = this;
			open.Add(view);
			shownNames.Add(handle.name);

			// A popup view hides itself in Awake; the manager shows it.
			popup.SetActive(true);
		}

		internal void Closed(AppModalView view)
		{
			open.Remove(view);
		}
	}

	public class AppModalView : MonoBehaviour
	{
		internal ModalityManager manager;

		public void Close()
		{
			if (manager != null)
				manager.Closed(this);
			Destroy(gameObject);
		}
	}
}

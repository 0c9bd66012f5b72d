// Stand-in for the publisher SDK's back button service: listeners form a stack; the host presses back with
// PressBack (the newest listener handles it, or the default action runs when there is none).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public interface IBackButtonListener
	{
		bool HandleBackButtonPress();
	}

	public class BackButtonService
	{
		readonly List<IBackButtonListener> listeners = new List<IBackButtonListener>();

		public void AddListener(IBackButtonListener listener)
		{
			listeners.Remove(listener);
			listeners.Add(listener);
		}

		public void RemoveListener(IBackButtonListener listener)
		{
			listeners.Remove(listener);
		}

		// No other screen to go back to: leave the application.
		public void DefaultBackButtonAction()
		{
			Debug.Log("[BackButtonService] default back action: quit");
			Application.Quit();
		}

		// For the host (the device's back key): the newest listener handles the press.
		public void PressBack()
		{
			listeners.RemoveAll(listener => listener is Object && (Object)listener == null);
			if (listeners.Count == 0)
				DefaultBackButtonAction();
			else
				listeners[listeners.Count - 1].HandleBackButtonPress();
		}
	}
}

// Stand-in for the publisher SDK's GameView: a StrangeIoC view whose registration runs OnRegister then
// AddListeners, and whose destruction runs RemoveListeners then OnUnRegister.
using strange.extensions.mediation.impl;

namespace TabTale
{
	public class GameView : View
	{
		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnRegister()
		{
		}

		protected virtual void OnUnRegister()
		{
		}

		protected virtual void AddListeners()
		{
		}

		protected virtual void RemoveListeners()
		{
		}

		internal override void ViewRegistered()
		{
			OnRegister();
			AddListeners();
		}

		internal override void ViewUnregistered()
		{
			RemoveListeners();
			OnUnRegister();
		}
	}
}

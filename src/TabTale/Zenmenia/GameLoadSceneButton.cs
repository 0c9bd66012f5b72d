/*
 * A button that dispatches a level-load signal for m_SceneID when clicked. When EnableBackService
 * is set, it also dispatches that signal on back-button presses while its listeners are
 * registered. HandleBackButtonPress always returns true.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameLoadSceneButton : CCButton, IBackButtonListener
	{

		public GameSceneID m_SceneID;

		/// <summary>
		/// Read by both AddListeners and RemoveListeners, so it has to keep the same value between
		/// them for registration to be undone.
		/// </summary>
		public bool EnableBackService = true;
		
		[Inject]
		public GameLoadLevelSignal loadLevelSignal                     { get; set; }

		protected override void OnButtonClick()
		{
			base.OnButtonClick();

			this.loadLevelSignal.Dispatch(m_SceneID);
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();

			if(EnableBackService)
			{
				SubscribeToBackButtonEvent();
			}
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();

			if(EnableBackService)
			{
				UnSubscribeFromBackButtonEvent();
			}
		}

		[Inject]
		public BackButtonService backButtonService                  { get; set; }

		public void SubscribeToBackButtonEvent()
		{
			backButtonService.AddListener(this);
		}

		public void UnSubscribeFromBackButtonEvent()
		{
			backButtonService.RemoveListener(this);
		}

		public bool HandleBackButtonPress()
		{
			this.loadLevelSignal.Dispatch(m_SceneID);

			return true;
		}
	}
}

/*
 * Map entry point for the party. All child CCButtons route to OnButtonClick, where Map_Party
 * enters the HomePlay scene and Map_PartyTime does nothing. SetEnterEnable dims the background and
 * shows the blocking collider and time panel when entry is off; Start turns entry on.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class MapPartyView : GameView
	{
		[SerializeField]
		private Image m_Backgroud;

		[SerializeField]
		private Image m_TimeBackgroud;

		[SerializeField]
		private Text m_TextTime;

		[SerializeField]
		private GameObject m_Collider;
		[Inject]
		public GameMainController m_MainControl{ get; set; }

		protected override void AddListeners ()
		{
			base.AddListeners ();

			var CCButtons = GetComponentsInChildren<CCButton> ();
			foreach (var button in CCButtons) {
				// Replaces each child button's click handler, so the switch below handles every
				// click.
				button.onClick = OnButtonClick;
			}
		}

		protected override void Start ()
		{
			base.Start ();

			SetEnterEnable (true);
		}

		public void SetTime (string time)
		{
			m_TextTime.text = time;
		}

		public void SetEnterEnable (bool enable)
		{
			// Enabled draws the background at full alpha 255, and disabled draws it at 150.
			int alpha = enable ? 255 : 150;
			CCDark.SetImage (m_Backgroud, alpha);
			m_Collider.SetActive (!enable);
			m_TimeBackgroud.gameObject.SetActive (!enable);
		}

		public void OnButtonClick (CCButton button)
		{
			switch (button.ButtonID) {
			case GameButtonID.Map_Party:
				GameMainController.EnterScene (GameSceneID.HomePlay);
				break;
			case GameButtonID.Map_PartyTime:
				break;
			}
		}
	}

}

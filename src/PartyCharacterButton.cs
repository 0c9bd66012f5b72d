/*
 * Toggles whether one character takes part in the party. Character_1 starts selected. Each click
 * flips the state, shows or hides the sign and dispatches the character id with its new state.
 */
using UnityEngine;

public class PartyCharacterButton : CCButton
{
	#region private values

	[Inject]
	public PartyCharacterEnableSignal m_CharacterSignal { get; set; }

	[SerializeField]
	private GameCharacterID m_CharacterID;
	public GameCharacterID CharacterID {
		get {
			return m_CharacterID;
		}
	}

	[SerializeField]
	GameObject m_selectedSign;

	bool m_selected = false;
	public bool Selected {
		get {
			return m_selected;
		}
	}
	#endregion

	#region Unity functions

	protected override void Awake ()
	{
		base.Awake ();

		// Turns off the press animation for this button.
		PressAnimation = false;

		if (m_CharacterID == GameCharacterID.Character_1) {
			m_selected = true;
		}

		m_selectedSign.SetActive (m_selected);
	}

	protected override void OnButtonClick ()
	{
		base.OnButtonClick ();

		UpdateSlected ();
	}

	private void UpdateSlected ()
	{
		m_selected = !m_selected;
		m_selectedSign.SetActive (m_selected);

		m_CharacterSignal.Dispatch (m_CharacterID, m_selected);
	}

	/// <summary>
	/// Turns the button on without dispatching the signal, so listeners are not told.
	/// </summary>
	public void SetSelected()
	{
		m_selected = true;
		m_selectedSign.SetActive (m_selected);
	}
	#endregion
}

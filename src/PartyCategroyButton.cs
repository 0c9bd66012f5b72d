/*
 * Declares the radio and item-click signals and a category tab button that acts as one radio
 * group. A click on an unselected tab plays its sound, calls onCategoryClick, selects the tab
 * (which unselects the previous one) and dispatches RadioMenuSignal. The button also listens for
 * item clicks in its own category; on the first one it shows the finish flag and dispatches
 * PartyCategoryFinishSignal.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

public class RadioMenuSignal : Signal<IRadioButton>
{

}

public class PartyItemClickedSignal : Signal<PartyCategory>
{
	
}

public class PartyCategoryButton : CCButton, IRadioButton
{
	#region inner Signal && injectors signal
	[Inject]
	public RadioMenuSignal m_SelectedSinal { set; get; }

	[Inject]
	public PartyItemClickedSignal m_ItemClicked { get; set; }

	[Inject]
	public PartyCategoryFinishSignal CategoryFinishSignal { get; set; }
	#endregion

	#region private values

	[SerializeField]
	PartyCategory m_Category;
	public PartyCategory Category {
		get {
			 return m_Category;
		}
	}

	[SerializeField]
	GameObject m_FinishFlag;

	/// <summary>
	/// Static, so it is shared by every category button and holds the one tab that is selected
	/// across all of them.
	/// </summary>
	static PartyCategoryButton m_SelectedButton;

	private Image m_Background;
	[SerializeField]
	private Sprite m_Selected;
	[SerializeField]
	private Sprite m_UnSelected;

	protected  bool InSelected = false;

	/// <summary>
	/// The default does nothing until a controller assigns its own handler.
	/// </summary>
	public System.Action<PartyCategoryButton> onCategoryClick = (t) => {
		// empty;
	};
	#endregion

	#region Unity functions

	protected override void AddListeners ()
	{
		base.AddListeners ();
		m_ItemClicked.AddListener (ItemClicked);
	}

	protected override void RemoveListeners ()
	{
		m_ItemClicked.RemoveListener (ItemClicked);
		base.RemoveListeners ();
	}

	private void ItemClicked (PartyCategory pVal)
	{
		if (pVal != m_Category) {
			return;
		} 

		// A null flag means completion is not tracked. An active flag means the category already
		// finished, so the finish signal fires only once.
		if (m_FinishFlag == null || m_FinishFlag.activeSelf) {
			return;
		}

		CategoryFinishSignal.Dispatch (m_Category);
		m_FinishFlag.SetActive (true);
		
	}

	protected override void Awake ()
	{
		base.Awake ();	
		m_Background = GetComponent<Image> ();

		if (m_FinishFlag != null) {
			m_FinishFlag.SetActive (false);
		}
	}

	protected override void OnButtonPress (bool press)
	{
		// While selected, the tab skips the base press handling and ignores clicks.
		if (!InSelected) {
			base.OnButtonPress (press);
		}
	}

	protected override void OnButtonClick ()
	{
		if (!InSelected) {
			CCSound.Play (m_SoundType);
			onCategoryClick (this);
			SetSelected ();
			m_SelectedSinal.Dispatch (this);
		}
	}

	#endregion
	#region Interface

	public bool GetSelectedState ()
	{
		return InSelected;
	}

	public void SetSelected ()
	{
		// Returns early so that selecting the current tab again does not unselect it.
		if (m_SelectedButton == this) {
			return;
		}


		if (m_Background != null) { 
			m_Background.sprite = m_Selected;
		}

		InSelected = true;

		// The tab marks itself before it unselects the previous holder of the static slot.
		if (m_SelectedButton != null) {
			m_SelectedButton.SetUnSelected ();
		}

		m_SelectedButton = this;
	}

	public void SetUnSelected ()
	{
		if (m_Background != null) {
			m_Background.sprite = m_UnSelected;
		}

		InSelected = false;
	}

	#endregion
	#region Main Functioons

	#endregion
}

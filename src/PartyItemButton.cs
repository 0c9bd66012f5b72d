/*
 * Entry in the decoration list for one category and index. Create loads the prefab, sets its image
 * and adds a lock for some indexes. A click on a locked entry only calls ShowRV. Otherwise it
 * reports the category click and, unless this entry is already selected, dispatches the build
 * signal and highlights itself. The static selection is shared across all item buttons, so only
 * one shows its highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

public class PartyItemButton : CCDragButton
{
	#region inner Signal && injectors signal
	[Inject]
	public PartyBuildSignal m_BuildSingal {  get; set; }

	[Inject]
	public PartyItemClickedSignal m_ItemClicked { get; set; }

	#endregion
	#region private values

	public static PartyItemButton Create (PartyCategory _category, int _index, Transform parent)
	{
		PartyItemButton re = CCLoad.Load<PartyItemButton> ("party_item", parent);
		re.SetImage (_category, _index);
		re.InitLock (_category, _index);
		return re;
	}

	[SerializeField]
	private Image m_image;
	[SerializeField]
	private GameObject m_selected;
	private PartyCategory m_category;
	private int m_Index;

	// lock
	private ButtonStateControl m_StateControl;
	public void InitLock (PartyCategory pCategory, int pIndex)
	{
		// Only indexes 2, 4 and 6 get a lock.
		if (pIndex == 2 || pIndex == 4 || pIndex == 6) {
			m_StateControl = CCLoad.Load<ButtonStateControl> ("ItemButtonState", this.transform);
			// For Sofa at index 4 the key is "Sofa_index_4" and the image name is "Sofa_004",
			// padded to three digits.
			string key = pCategory.ToString () + "_index_" + pIndex.ToString ();
			string image = string.Format ("{0}_{1:D3}", pCategory.ToString (), pIndex);
			m_StateControl.Init (mItemType.ParkItem, key, image, false);

			// These are per-category offsets for the lock and free markers. Lighting keeps the
			// defaults, and Ballon sets only the lock position.
			if (pCategory == PartyCategory.Sofa) {
				m_StateControl.LockPosition = new Vector3 (30, -15, 0);
				m_StateControl.FreePosition = new Vector3 (0, -49, 0);
			} else if (pCategory == PartyCategory.Ballon) {
				m_StateControl.LockPosition = new Vector3 (30, -30, 0);
			} else if (pCategory == PartyCategory.Music) {
				m_StateControl.LockPosition = new Vector3 (30, -20, 0);
				m_StateControl.FreePosition = new Vector3 (0, -43, 0);
			} else if (pCategory == PartyCategory.Audio) {
				m_StateControl.LockPosition = new Vector3 (30, -30, 0);
				m_StateControl.FreePosition = new Vector3 (0, -40, 0);
			}
			if (pCategory == PartyCategory.Floor) {
				m_StateControl.LockPosition = new Vector3 (30, -10, 0);
				m_StateControl.FreePosition = new Vector3 (0, -20, 0);
			}
			if (pCategory == PartyCategory.WallPaper) {
				m_StateControl.LockPosition = new Vector3 (30, -25, 0);
				m_StateControl.FreePosition = new Vector3 (0, -30, 0);
			}
		}
	}

	public void SetImage (PartyCategory _category, int _index)
	{
		// The index is padded to two digits, so index 3 ends in "_03".
		string resName = string.Format ("party_home_{0}_{1:D2}", CCEnum.Get (_category, 0), _index);
		CCLoad.SetSprite (m_image, resName);
		m_image.SetNativeSize ();
        
		m_category = _category;
		m_Index = _index;
	}

	#endregion

	#region Unity functions

	protected override void OnButtonClick ()
	{
		if (m_StateControl != null && m_StateControl.IsLocked) {
			m_StateControl.ShowRV ();
			return;
		}

		// This is dispatched before the already-selected check, so clicking the current entry
		// still counts toward finishing the category.
		m_ItemClicked.Dispatch (m_category);
		base.OnButtonClick ();
		if (m_SelectedButton == this) {
			// return directly;
			return;
		}


		// The build signal goes out only when the selection changes, so the room object is not
		// reloaded for a repeat click.
		m_BuildSingal.Dispatch (m_category, m_Index);
		SetSelected ();

       
	}
	#endregion
	#region Interface

	/// <summary>
	/// One slot shared by every item button; SetSelected unhighlights the previous holder.
	/// </summary>
	static PartyItemButton m_SelectedButton;
	public void SetSelected ()
	{
		if (m_SelectedButton == this) {
			return;
		}

		m_selected.SetActive (true);

		if (m_SelectedButton != null) {
			m_SelectedButton.SetUnSelected ();
		}

		m_SelectedButton = this;
	}

	public void SetUnSelected ()
	{
		m_selected.SetActive (false);
	}
	#endregion
	#region Main Functioons

	#endregion
}

/*
 * Drives the decoration picker. A table holds the grid layout for each category. Start wires the
 * category tabs and fills the list for Sofa. A tab click runs UpdateList, which slides the grid
 * out, clears it, rebuilds it through SetList and slides it back in. Touch and scrolling are off
 * for the whole sequence. SetList reads PartyBuildControl so the current choice shows as selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;

/// <summary>
/// Holds the grid cell size, the vertical spacing and the number of items for one category.
/// </summary>
struct PartyUIItemData
{
	public Vector2 size;
	public float spacing_Y;
	public int count;
	public PartyUIItemData (int _count, float width, float height, float _offset)
	{
		size = new Vector2 (width, height);
		spacing_Y = _offset;
		count = _count;
	}
}

public class PartyUIControl : GameView
{
	#region private values
	[SerializeField]
	private CCScrollControl m_ScrollControl;
	private Dictionary<PartyCategory, PartyUIItemData> m_DictCount;


	[Inject]
	public GameMainController m_MainControl { get; set; }

	private PartyBuildControl m_BuildControl;
	#endregion

	#region Unity functions

	protected override void Awake ()
	{
		base.Awake ();

		m_DictCount = new Dictionary<PartyCategory, PartyUIItemData> ();
		m_DictCount.Add (PartyCategory.Audio, new PartyUIItemData (6, 130f, 136f, -10f));
		m_DictCount.Add (PartyCategory.Ballon, new PartyUIItemData (6, 92f, 146f, 20f));
		m_DictCount.Add (PartyCategory.Floor, new PartyUIItemData (6, 126f, 98f, 34f));
		m_DictCount.Add (PartyCategory.Lighting, new PartyUIItemData (6, 134f, 114f, 20f));
		m_DictCount.Add (PartyCategory.Music, new PartyUIItemData (6, 92f, 90f, 44f));
		m_DictCount.Add (PartyCategory.Sofa, new PartyUIItemData (6, 136f, 92f, 40f));
		m_DictCount.Add (PartyCategory.WallPaper, new PartyUIItemData (6, 152f, 128f, 0f));

		// Found by type, so a PartyBuildControl must exist in the scene when this view wakes.
		m_BuildControl = FindObjectOfType<PartyBuildControl> ();

	}

	protected override void Start ()
	{
		PartyCategoryButton[] buttons = GetComponentsInChildren<PartyCategoryButton> ();
		foreach (var button in buttons) {
			// Replaces the button's empty default callback, so category clicks reach UpdateList.
			button.onCategoryClick = OnCategoryClick;
			if (button.Category == PartyCategory.Sofa) {
				button.SetSelected ();
				SetList (PartyCategory.Sofa);
			}
		}
	}

	private void OnCategoryClick (PartyCategoryButton button)
	{
		StartCoroutine (UpdateList (button.Category));
	}

	private IEnumerator UpdateList (PartyCategory category)
	{
		// Touch and scrolling stay off across the three 0.3 s waits plus a frame, so no clicks
		// land on a half-built list.
		m_MainControl.SetTouchEnable (false);
		m_ScrollControl.ScrollRect.enabled = false;

		var rectTrans = m_ScrollControl.GridGroup.GetComponent<RectTransform> ();

		float height = rectTrans.GetHeight ();

		// Slides the grid 768 units down before clearing it.
		CCAction.MoveLocalY (m_ScrollControl.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds (0.3f);

		m_ScrollControl.Clear ();
		yield return new WaitForEndOfFrame ();

		this.SetList (category);
		yield return new WaitForSeconds (0.3f);

		// Puts the grid above by its new height, then slides it to 0 so it enters from the
		// opposite side.
		CCPosition.SetLocal_Y (m_ScrollControl.GridGroup.transform, rectTrans.GetHeight ());
		CCAction.MoveLocalY (m_ScrollControl.GridGroup.gameObject, 0, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds (0.3f);

		m_ScrollControl.ScrollRect.enabled = true;
		m_MainControl.SetTouchEnable (true);
	}

	#endregion
	#region Interface

	private void SetList (PartyCategory type)
	{

		var _curData = m_DictCount [type];

		m_ScrollControl.GridGroup.spacing = new Vector2 (0, _curData.spacing_Y);
		m_ScrollControl.GridGroup.cellSize = _curData.size;

		var selectedIndex = m_BuildControl.GetIndex (type);
		// Items are numbered from 1 to count, matching the 1-based indexes in PartyBuildControl;
		// with count 6 this creates buttons 1 through 6.
		for (int i = 1; i <= _curData.count; ++i) {
			var buttonImage = PartyItemButton.Create (type, i, m_ScrollControl.GridGroup.transform);
			if (selectedIndex == i) {
				buttonImage.SetSelected ();
			}
		}

		m_ScrollControl.UpdateGrid (false);
	}

	public IEnumerator Hide ()
	{
		// Slides the panel 400 units right over 0.3 s before deactivating it; callers must run
		// this as a coroutine.
		CCAction.MoveLocalX (gameObject, 400, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds (0.3f);
		gameObject.SetActive (false);
	}



	#endregion




}

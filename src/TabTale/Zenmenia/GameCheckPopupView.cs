/*
 * Checks which of the current scene's items are finished by reading every check-list item under
 * this popup during Init, hiding the image of each unfinished one. The count of finished items
 * times the share of one item sets the bar fill, and the count over all items a rounded-up
 * percentage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	/// <summary>
	///  各地图完成物品检查popupView
	/// </summary>
	[RequireComponent(typeof(AppModalView))]
	public class GameCheckPopupView : CCPopupView {

		/// <summary>
		/// Number of finished items.
		/// </summary>
		private float procress = 0f;

		private float procressNum = 0f;

		public Text ProcressText; 
		public Image ProcressImage;

		protected override void Init ()
		{
			base.Init ();
			GameCheckListItem[] items = this.transform.GetComponentsInChildren<GameCheckListItem> ();
			// With no items the bar and text keep their scene values.
			if (items.Length == 0) {
				return;
			}
			// Share of one item, e.g. 4 items gives 0.25 each.
			procressNum = 1f / items.Length;
			for (int i = 0; i < items.Length; i++) {
				SetItem (items[i]);
			}

			ProcressImage.fillAmount = procress * procressNum;
			// CeilToInt rounds up, e.g. 2 of 3 finished gives 66.67, shown as 67%.
			ProcressText.text = Mathf.CeilToInt (procress * 100 / items.Length).ToString () + "%";
		}

		private void SetItem(GameCheckListItem pItem){
			if (!m_MainCtrl.gameData.GetCurSceneItemFinish (pItem.ItemID)) {
				pItem.transform.GetComponent<Image> ().enabled = false;
			} else {
				procress += 1;
			}
		}
	}
}

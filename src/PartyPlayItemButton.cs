/*
 * Item button that adds a lock in Start for Party_Bell and Party_Caidai. While the lock reports
 * locked, a click calls ShowRV instead of the base item behavior.
 */
using UnityEngine;

public class PartyPlayItemButton : CCItemButton
{
	#region private values

	private ButtonStateControl m_StateControl;
	protected override void Start ()
	{
		base.Start ();
		InitLock ();
	}

	protected override void OnButtonClick ()
	{
		
		if (m_StateControl != null && m_StateControl.IsLocked) {
			m_StateControl.ShowRV ();
			return;
		}
	
		base.OnButtonClick ();
	}
		
	public void InitLock ()
	{
		if (ItemID == GameItemID.Party_Bell || ItemID == GameItemID.Party_Caidai) {
			m_StateControl = CCLoad.Load<ButtonStateControl> ("ItemButtonState", this.transform);
			// The item id name serves as both the lock key and the image name.
			string key = ItemID.ToString ();
			string image = ItemID.ToString ();
			m_StateControl.Init (mItemType.ParkItem, key, image, false);
		}
	}
	#endregion

	#region Unity functions

	#endregion
	#region Interface

	#endregion
	#region Main Functioons

	#endregion
}

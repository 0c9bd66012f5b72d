/*
 * Controls a sliding plate that holds five thorn objects. Awake hides the thorns and parks the
 * plate at x -180. ShowPlate clears the thorns and slides the plate to x 180. ShowThorn reveals
 * the thorn matching the given ID and then retracts the plate after a short delay. CheckInPlate
 * tells callers whether a UI position lies over the plate's box collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using TabTale;



namespace TabTale.Zenmenia
{
	public class ClinicPlateManager : MonoBehaviour
	{
		public GameObject thornFirst;
		public GameObject thornSecond;
		public GameObject thornThird;
		public GameObject thornFourth;
        public GameObject thornFifth;
		void Awake ()
		{
			thornFirst.SetActive (false);
			thornSecond.SetActive (false);
			thornThird.SetActive (false);
			thornFourth.SetActive (false);
            thornFifth.SetActive (false);
            transform.localPosition = new Vector3 (-180f, -150f, 0f);
		}

		public void ShowThorn (GameItemChildID pID)
		{
			if (pID == GameItemChildID.thron_001) {
				thornFirst.SetActive (true);
			} else if (pID == GameItemChildID.thron_002) {
				thornSecond.SetActive (true);
			} else if (pID == GameItemChildID.thron_003) {
				thornThird.SetActive (true);
			} else if (pID == GameItemChildID.thron_004) {
				thornFourth.SetActive (true);
            }
            else if (pID == GameItemChildID.thron_005)
            {
                thornFifth.SetActive(true);
            }
            // Runs for every ID, including one that matches no thorn, so each call retracts the
            // plate.
            StartCoroutine (HiddlePlate ());
		}

		public void ShowPlate ()
		{
			thornFirst.SetActive (false);
			thornSecond.SetActive (false);
			thornThird.SetActive (false);
			thornFourth.SetActive (false);
			thornFifth.SetActive (false);
			CCAction.MoveLocalX (gameObject, 180f, 0.3f);
		}

		public IEnumerator HiddlePlate ()
		{
			// The 0.2 second pause lets the revealed thorn be seen before the 0.3 second slide
			// back to -180.
			yield return new WaitForSeconds (0.2F);
			CCAction.MoveLocalX (gameObject, -180f, 0.3f);
			yield return new WaitForSeconds (0.2F);
		}

		public bool CheckInPlate (Vector3 pPos)
		{
			// Converts the UI position to screen space and ray-tests it through the UI camera
			// against this plate's own BoxCollider. It returns true only when the hit transform is
			// this plate.
			if (CCCollider.GetColliderHit (GameMainController.UICamera, transform.GetComponent<BoxCollider> (), CCTool.GetUIToScreenPos (pPos)).transform == transform) {
				return true;
			}
			return false;
		}
	}
}

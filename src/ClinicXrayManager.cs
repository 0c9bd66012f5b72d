/*
 * Drives an x-ray view. Before checking an item, it shows only the bone whose child ID matches
 * that item, then tests whether a screen point lies over the x-ray item's collider. A blinking
 * star with a sound gives feedback. Start records the background's world position so that each
 * check can put it back.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;

public class ClinicXrayManager : MonoBehaviour {
	public Transform xRayBackground;
	[SerializeField]
	private GameItemIDColliderObject[] mBones;
	private Vector3 mBgOriginPos;

	[SerializeField]
	private GameObject Star;

	private GameItemChildID CID;

	private bool isHiedBone;
	
	void Awake(){
		// Until the first check, only bones tagged Non stay active.
		HiedBone(GameItemChildID.Non);
	}


	void Start ()
	{
		xRayBackground.localPosition = Vector3.zero;
		mBgOriginPos = xRayBackground.position;
		Star.SetActive (false);
	}

	void modifyBgPos(){
		xRayBackground.position = mBgOriginPos;	
	}

	private void HiedBone (GameItemChildID pID) 
	{
		foreach (GameItemIDColliderObject bone in mBones) {
			if (bone.m_ChildID!= pID){
				bone.gameObject.SetActive(false);
			}
			else{
				bone.gameObject.SetActive(true);
			}
		}
	}

	public bool CheckClinicItem (Vector3 pTarScreenPos, GameItemChildID pChildID) 
	{
		xRayBackground.position = mBgOriginPos;
		// Only the first check picks which bone is visible; later calls with other IDs leave that
		// choice unchanged.
		if (!isHiedBone){
			HiedBone(pChildID);
		}
		isHiedBone = true;
		var arr = CCCollider.GetComponents<GameItemIDColliderObject>(GameMainController.UICamera, pTarScreenPos);

		foreach(GameItemIDColliderObject comp in arr) 
		{
			if(comp.m_GameItemID == GameItemID.Clinic_Xray) 
			{
				return true;
			}
		}
		return false; 
	}

	public void HiddelBone(){
	}

	public IEnumerator PlayStar(){

		Star.SetActive(true);

		CCSound.Play(gameObject,"5.08",true);
		int tNum = 0;

		// Ten toggles of 0.1 s each take about one second, and the even count leaves the star
		// active at the end.
		while(tNum < 10){
			Star.SetActive(!Star.activeSelf);
			tNum ++;
			yield return new WaitForSeconds(0.1f);
		}
		CCSound.Stop(gameObject);
	}
}

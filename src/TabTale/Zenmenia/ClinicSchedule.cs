/*
 * Links the X-ray and worm-hunt mini-games to their popups through strange signals. The draggable
 * X-ray tool picks one of three bone targets at Start and follows the pointer with the X-ray view
 * shown. When it finds its target, it opens the matching RepairBone popup. That popup closes once
 * five bones are repaired and dispatches XrayFinishSingnal, which the tool receives to finish or
 * reset. The worm popup collects the IDs of clicked worms and reports through
 * FindWormFinishSignal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;
using strange.extensions.signal.impl;
namespace TabTale.Zenmenia
{
	public class ClinicItemXray : GameItemBaseDragButton
	{
        [Inject]
        public XrayFinishSingnal XRayFinishSignal { get; set; }

        protected override void AddListeners()
        {
            // XrayFinished is subscribed before the base listeners, and RemoveListeners detaches
            // it the same way.
            XRayFinishSignal.AddListener(XrayFinished);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            XRayFinishSignal.RemoveListener(XrayFinished);
            base.RemoveListeners();
        }


		public ClinicXrayManager xRayMgr;

		private GameItemChildID[] mChildIDArr;
		private GameItemChildID mChildID;

		protected override void Awake ()
		{
			base.Awake ();
		}
		protected override void Start ()
		{
			base.Start();
			xRayMgr.gameObject.SetActive (false);
			// One of the three IDs is chosen at random on each Start; it decides which RepairBone
			// popup FindBone opens.
			mChildIDArr = new GameItemChildID[]{ GameItemChildID.Xray_001, GameItemChildID.Xray_002, GameItemChildID.Xray_003 };
            mChildID = mChildIDArr.GetRandomItem();
            // Replaces the shared list of repaired X-ray items with a new empty list each time
            // this tool starts.
            m_MainCtrl.gameData.m_ClinicXrayFinishedChildItem = new List<GameItemChildID>();
		}
		protected override void OnCCDragStart (UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnCCDragStart (eventData);
			// The tool's own image is hidden during the drag, so only the X-ray view at the tool's
			// position is seen.
			transform.GetComponent<Image> ().enabled = false;
			xRayMgr.transform.position = transform.position;
            xRayMgr.CheckClinicItem (CCTool.GetUIToScreenPos (m_TriggerPoint.position), mChildID);
			xRayMgr.gameObject.SetActive (true);
			CCSound.Play (gameObject, "5.07", true);
		}
		protected override void OnCCDragMove (UnityEngine.EventSystems.PointerEventData eventData)
		{
			// Once the bone is found, moves are ignored until XrayFinished clears IsPlaying.
			if (IsPlaying)
				return;
			base.OnCCDragMove (eventData);
			xRayMgr.transform.position = transform.position;
            bool inBone = xRayMgr.CheckClinicItem(CCTool.GetUIToScreenPos(m_TriggerPoint.position), mChildID);

			// IsPlaying is set in the same frame the coroutine starts, so later move events cannot
			// start FindBone a second time.
			if (inBone) {
				StartCoroutine (FindBone ());
				IsPlaying = true;

				GameClinicSceneManager.guide.Hide ();
			} 
		}

		IEnumerator FindBone ()
		{
			// Waits for the star effect to finish before ending the drag, hiding the X-ray view
			// and opening the popup.
			yield return StartCoroutine (xRayMgr.PlayStar ());
			StopDrag ();
            xRayMgr.gameObject.SetActive (false);

			if (mChildID == GameItemChildID.Xray_001) {
				m_MainCtrl.ShowPopup ("RepairBone001", IModalMaskType.Masked);
			} else if (mChildID == GameItemChildID.Xray_002) {
				m_MainCtrl.ShowPopup ("RepairBone002", IModalMaskType.Masked);
			} else if (mChildID == GameItemChildID.Xray_003) {
				m_MainCtrl.ShowPopup ("RepairBone003", IModalMaskType.Masked);
			}
            	
		}

		protected override void OnCCDragEnd (UnityEngine.EventSystems.PointerEventData eventData)
		{
            CCSound.Stop(this.gameObject);
			// After a find, the drag end leaves the tool hidden in place; XrayFinished later
			// restores it.
			if (!IsPlaying) {
				base.OnCCDragEnd (eventData);
				xRayMgr.gameObject.SetActive (false);
				transform.GetComponent<Image> ().enabled = true;
				StopDrag ();

				GameClinicSceneManager.guide.Hide ();
			}
		}

		void XrayFinished (bool pState)
		{
            // A true result marks the tool finished and hides the bone. If hasFinished is still
            // false afterwards, the tool snaps back to startPos and becomes draggable again.
            if (pState)
            {
                SetFinishStatus();
                xRayMgr.HiddelBone();
            }
			if (!hasFinished) {
				transform.position = startPos;
				StopDrag ();
			}
			IsPlaying = false;
			transform.GetComponent<Image> ().enabled = true;
		}
	}

    public class FindWormFinishSignal : Signal<bool>
    {

    }

    public class ClinicFindWormPopupView : CCPopupView
    {
        [Inject]
        public FindWormFinishSignal findWormFinishSingnal { get; set; }

        [SerializeField]
        private Image m_ImageBG;

        protected override void Init()
        {
            base.Init();
            // Every worm under this popup reports clicks to OnWromClicked; worms already in the
            // finished list turn themselves off in their own Awake.
            List<ClinicWromManager> tWormList = new List<ClinicWromManager>(transform.GetComponentsInChildren<ClinicWromManager>());
            foreach (ClinicWromManager wrom in tWormList)
            {
                wrom.onClick += OnWromClicked;
            }

            m_ImageBG.color = GameData.Instance.CurRoleSkinColor();
        }

        protected override void OnButtonClick(CCButton button)
        {
            switch (button.ButtonID)
            {
                case GameButtonID.Popup_Close:
                    {
                        
                        // Closing reports true only when five distinct worms are in the list,
                        // otherwise false.
                        if (m_MainCtrl.gameData.m_ClinicWormFinishedChildItem.Count == 5)
                        {
                            findWormFinishSingnal.Dispatch(true);
                        }
                        else
                        {
                            findWormFinishSingnal.Dispatch(false);
                        }
                        break;
                    }
            }

            base.OnButtonClick(button);
        }

        void OnWromClicked(GameItemChildID pID)
        {
            CCSound.Play("5.10");
            // Duplicate IDs are skipped, so the count grows only with distinct worms.
            if (!m_MainCtrl.gameData.m_ClinicWormFinishedChildItem.Contains(pID))
            {
                m_MainCtrl.gameData.m_ClinicWormFinishedChildItem.Add(pID);
            }
            
            // On the fifth distinct worm, the popup sends the success signal, closes, and clears
            // the list for the next round.
            if (m_MainCtrl.gameData.m_ClinicWormFinishedChildItem.Count == 5)
            {
                findWormFinishSingnal.Dispatch(true);
                ClosePopup();
                m_MainCtrl.gameData.m_ClinicWormFinishedChildItem.Clear();
            }
        }


        public override bool OnBackButtonPress()
        {
            if (m_MainCtrl.gameData.m_ClinicWormFinishedChildItem.Count == 5)
            {
                findWormFinishSingnal.Dispatch(true);
            }
            else
            {
                findWormFinishSingnal.Dispatch(false);
            }
            return base.OnBackButtonPress();

        }
    }

    public class XrayFinishSingnal : Signal<bool>
    {

    }
    
    public class ClinicXrayMachinePopupView : CCPopupView {

        [Inject]
        public XrayFinishSingnal XrayFinishSingnal { get; set; }

        private Transform pos;
        private GameItemID mGameItemID;

        protected override void Init ()
		{
			base.Init ();
			mGameItemID = GameItemID.Clinic_Xray;
			// Each repair button in the popup reports to OnBoneRepaired. pos is the "tool" child
			// of the Canvas_UI-tagged object and marks where the finish particle appears.
			List<ClinicXRayBoneDragButton> boneList = new List<ClinicXRayBoneDragButton>(transform.GetComponentsInChildren<ClinicXRayBoneDragButton> ());
			foreach (ClinicXRayBoneDragButton tBtn in boneList) {
				tBtn.OnBoneRepaired += OnBoneRepaired;
			}
            pos = GameObject.FindGameObjectWithTag("Canvas_UI").transform.FindChild("tool").transform;
		}

        private void OnBoneRepaired(ClinicXRayBoneDragButton tBtn)
        {
            

            // Acts only when the shared list holds exactly five items. The list is cleared before
            // the signal goes out, so listeners see it empty.
            if (GameData.Instance.m_ClinicXrayFinishedChildItem.Count == 5)
            {
                GameData.Instance.m_ClinicXrayFinishedChildItem.Clear();
                XrayFinishSingnal.Dispatch(true);
                ClosePopup();
                CCLoad.LoadGameObject("particle_clinic_drag_finished", pos.position);

            }
        }

        protected override void OnButtonClick(CCButton button)
        {
            switch (button.ButtonID)
            {
                case GameButtonID.Popup_Close:
                    {
                        
                            // Closing the popup before completion reports false, so the X-ray tool
                            // returns to its start.
                            XrayFinishSingnal.Dispatch(false);
                        break;
                    }
            }

            base.OnButtonClick(button);
        }

        public override bool OnBackButtonPress()
        {
            XrayFinishSingnal.Dispatch(false);
            return base.OnBackButtonPress();
        }
    }

    public class GameCheckListItem : MonoBehaviour
    {
        /// <summary>
        /// Tags a scene object with the item ID it stands for.
        /// </summary>
        public GameItemID ItemID;
    }

}

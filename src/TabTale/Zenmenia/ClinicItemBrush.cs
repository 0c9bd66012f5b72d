/*
 * A clinic drag item that swaps its icon for a tool image while dragged. When its trigger point
 * hits a child collider, it plays a sound and opens the brushing popup, at most once per drag.
 * Pressing shows a guide finger and an up-arrow tip toward the first child item. MoveBackFinish
 * puts the brush back under its original parent, index and position, restores the images and
 * returns the scene to Play. SetBrushFinished marks the item finished and spawns a particle at it.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{

    public class ClinicItemBrush : GameItemBaseDragButton
    {
        public Image mIconImage;
        public Image mToolImage;
        /// <summary>
        /// Parent, sibling index and local position captured in Start so MoveBackFinish can put the
        /// brush back exactly where it was.
        /// </summary>
        private int mOrignSiblingIndex1;
        private Transform mParentTrans1;
        private Vector3 mOriginPos1;

        [Inject]
        public GameMainController m_MainController { get; set; }

        protected override void Start()
        {
            base.Start();
            mIconImage.enabled = true;
            mToolImage.enabled = false;
            mOrignSiblingIndex1 = transform.GetSiblingIndex();
            mParentTrans1 = transform.parent;
            mOriginPos1 = transform.localPosition;
        }

        protected override void OnPressDown()
        {
            base.OnPressDown();
            // The finger runs from the drag start position to the first child's scene position
            // converted to UI space, and an upward tip is placed at that point.
            GameClinicSceneManager.guide.ShowFinger(startPos,CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position));
            GameClinicSceneManager.guide.ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position),
                GuideArrowType.Up);
        }

        protected override void OnPressUp()
        {
            base.OnPressUp();
            GameClinicSceneManager.guide.Hide();
        }

        protected override void OnCCDragStart(PointerEventData eventData)
        {
            base.OnCCDragStart(eventData);

            mIconImage.enabled = false;
            mToolImage.enabled = true;
        }


        /// <summary>
        /// Set when the popup opens so later moves in the same drag skip the hit test; cleared in
        /// MoveBackFinish.
        /// </summary>
        bool mPopupOpened = false;

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);

            if(mPopupOpened)
                return;

            foreach (var iter in m_ItemChild)
            {
                // Tests the trigger point, converted to screen space, against each child's
                // collider; the first hit opens the popup and hides both images.
                if (CCCollider.GetHitEnable(GetCollider(iter), CCTool.GetUIToScreenPos(m_TriggerPoint.position)))
                {
                    mPopupOpened = true;

                    CCSound.Play("5.19");
                    m_MainController.ShowPopup("clinic_brushteeth", IModalMaskType.Masked);
                    StartCoroutine(ShowPopupFinger());
                    mIconImage.enabled = false;
                    mToolImage.enabled = false;

                    break;
                }
            }
        }

        IEnumerator ShowPopupFinger()
        {
            // Waits 0.2 s after the popup request, then finds the object named UI_Guide and shows
            // a finger on its guide.
            yield return new WaitForSeconds(0.2f);
            GameObject.Find("UI_Guide").GetComponent<CCGuideManager>().ShowFinger(new Vector3(2.5f,-2.5f,0),Vector3.zero);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            GameClinicSceneManager.guide.Hide();
        }

        public override void MoveBackFinish()
        {
            base.transform.SetParent(mParentTrans1);
            base.transform.SetSiblingIndex(mOrignSiblingIndex1);
            base.transform.localPosition = mOriginPos1;
            GameMainController.SceneStaus = SceneStatus.Play;
            mIconImage.enabled = true;
            mToolImage.enabled = false;

            // Both images become raycast targets again so the brush can be picked up on the next
            // press.
            mIconImage.raycastTarget = true;
            mToolImage.raycastTarget = true;
            mPopupOpened = false;
        }

        public void SetBrushFinished()
        {
            SetFinishStatus();
            CCLoad.LoadGameObject("particle_clinic_drag_finished",transform.position);
        }
    }
}

/*
 * A clinic drag item that hides its own image and shows imageShow while dragged. When its trigger
 * point hits any child collider and the item is not finished, it hides the guide and imageShow and
 * sets IsPlaying. From then on it ignores new drags, moves and the end-of-drag reset until
 * IsPlaying is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class ClinicItemBrushTeeth : GameItemBaseDragButton
    {
        public Transform imageShow;

        protected override void Awake()
        {
            base.Awake();
            imageShow.gameObject.SetActive(false);
        }

        protected override void OnPressDown()
        {
            base.OnPressDown();

        }

        protected override void OnPressUp()
        {
            base.OnPressUp();
            GameClinicSceneManager.guide.Hide();
        }

        protected override void OnCCDragStart(PointerEventData eventData)
        {
            if (IsPlaying)
                return;

            base.OnCCDragStart(eventData);
            transform.GetComponent<Image>().enabled = false;
            imageShow.gameObject.SetActive(true);
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            if (IsPlaying)
                return;

            base.OnCCDragMove(eventData);
            // A finished item can still be dragged but no longer tests its children.
            if (hasFinished)
                return;
          
            foreach (var iter in m_ItemChild)
            {
                if (CCCollider.GetHitEnable(GetCollider(iter), CCTool.GetUIToScreenPos(m_TriggerPoint.position)))
                {
                    GameClinicSceneManager.guide.Hide();
                    imageShow.gameObject.SetActive(false);
                    IsPlaying = true;

                    break;
                }
            }
        }

        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            // Only a drag that did not hit restores the image and ends through base; after a hit
            // the item stays hidden.
            if (!IsPlaying)
            {
                imageShow.gameObject.SetActive(false);
                transform.GetComponent<Image>().enabled = true;
                base.OnCCDragEnd(eventData);
                GameClinicSceneManager.guide.Hide();
            }
        }
    }
}

/*
 * Sets up and tears down the title scene's main character. PlayStart places and turns the
 * character, ties its shadow to the main bone, and gives it GameCoverPageAnimation so the idle
 * poses rotate. It also starts the cover animation and the music and tunes one fur material.
 * PlayEnd puts the character back at the local origin with no rotation before the base class ends
 * the scene.
 */
using UnityEngine;
using TabTale;
using System;

namespace TabTale.Zenmenia
{
    public class GameCoverPageManager : CCSceneBase
    {
        float tShadowOffsetY;
        CCCharacterAnimation mAnimCtrl;

        [Inject] public ShowOrHideMoreAppsSignal moreAppsSignal { get; set; }
        [Inject] public SoundManager soundManager { get; set; }

        protected override void PlayStart()
        {
            base.PlayStart();
            CCCharacterControl control = m_CharacterManager.MainCharacter;
            mAnimCtrl = control.Animation;

            control.transform.position = new Vector3(-0.63f, -0.53f, -13.09f);
            control.transform.localEulerAngles = new Vector3(0f, 15f, 0f);
            // The root offset is reset on both sides of the follow-target change, and the explicit
            // offsets below then replace it.
            control.Shadow.ResetRootOffset();
            control.Shadow.SetFollowRootTrans(m_CharacterManager.MainCharacter.Bone.MainBone.transform);
            control.Shadow.ResetRootOffset();
            control.Shadow.defaultScale = new Vector3(1f, 1f, 1.5f);
            control.Shadow.RootOffset = new Vector3(0.06f,0,0.13f);
            tShadowOffsetY = control.Shadow.OffsetY;
            control.Shadow.OffsetY = -0.52f;

            mAnimCtrl.SetAnimationData(new GameCoverPageAnimation());
            mAnimCtrl.PlayAnimation(m_MainController.gameData.CA_CoverPage);
            CCBehavior.SetSceneState("From_Other", "Cover");
            CCFlurry.Count("Scene_Entry", "From_Other", "Cover_unlocked", "Session_Number", CCBehavior.SessionNumber);

            InitShader();

            CCSound.PlayBgMusic("boo_main_music");
        }

        /// <summary>
        /// Only the first renderer whose material uses the named shader is changed, because the
        /// loop breaks on the first match. Renderer.material gives that renderer its own material
        /// instance, so other objects that share the shader keep their values.
        /// </summary>
        void InitShader()
        {
            Transform character = m_CharacterManager.MainCharacter.transform;
            Renderer[] rens = character.GetComponentsInChildren<Renderer>();
            foreach (Renderer re in rens)
            {
                if (re.material.shader.name.Equals("FurFX/Mobile/FurFX Advanced 20 Layer_offfset"))
                {
                    re.material.SetFloat("_Brightness", 2.15f);
                    re.material.SetVector("_QOffset", new Vector4(0, 0, 0, 0));
                    break;
                }
            }
        }

        /// <summary>
        /// Dispatches moreAppsSignal with false and restores the character's placement and shadow
        /// offset before base.PlayEnd runs.
        /// </summary>
        protected override void PlayEnd()
        {
            moreAppsSignal.Dispatch(false);
            m_CharacterManager.MainCharacter.transform.localPosition = Vector3.zero;
            m_CharacterManager.MainCharacter.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            m_CharacterManager.MainCharacter.Shadow.OffsetY = tShadowOffsetY;
            m_CharacterManager.MainCharacter.Shadow.ResetRootOffset();
            base.PlayEnd();
        }

        protected override bool OnBackButtonPress()
        {
            backButtonService.DefaultBackButtonAction();
            return true;
        }

        /// <summary>
        /// A Scene_Back click is counted as "Play". Every button, this one included, still goes on
        /// to base.OnButtonClick.
        /// </summary>
        protected override void OnButtonClick(CCButton button)
        {
            switch (button.ButtonID)
            {
                case GameButtonID.Scene_Back:
                    CCFlurry.Count("Cover", "Clicks", "Play");
                    break;
            }
            base.OnButtonClick(button);
        }
    }
}

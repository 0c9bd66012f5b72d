/*
 * Create loads the gift canvas prefab under the UI camera, binds that camera to the canvas and
 * plays a sound. The PlayPartycle coroutine, when started, waits four seconds and then returns to
 * the Map scene.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class SceneSendGift : GameView
{
    [Inject]
    public GameMainController m_MainCtrl{get;set;}

    protected override void Start()
    {
        base.Start();
    }

    private IEnumerator PlayPartycle()
    {
        yield return new WaitForSeconds(4f);
        GameMainController.EnterScene(GameSceneID.Map);
    }


    public static SceneSendGift Create() 
    {
        Camera uiCamera = GameMainController.UICamera;
        SceneSendGift gift = CCLoad.LoadResource<SceneSendGift>("scene_gift_canvas", uiCamera.transform, true);
        // The loaded Canvas renders through the UI camera that it was parented under.
        gift.GetComponent<Canvas>().worldCamera = uiCamera;
        CCSound.Play("1.12");
        return gift;
    }


}

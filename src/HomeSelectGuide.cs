/*
 * A hidden character that appears at the left edge of the camera view, plays one animation, and if
 * tapped meanwhile becomes the main character and opens the home scene. CreateCharacrter builds a
 * trigger collider, sets the position, spawns the character and hides itself. Show plays the
 * animation, and Touch tests the tap.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class HomeSelectGuide : GameView {

    private const float CharacterPos_Z = 1.6f;
    private const float offset_X = -0.283f;
    private GameCharacterID m_CharacterID;
    private CCCharacterAnimation m_AnimPlayer;

    //触碰检测
    Collider m_Collider;
    bool EnableTouch = false;
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    public void CreateCharacrter(GameCharacterID ID)
    {
      
        m_CharacterID = ID;
        BoxCollider collider = gameObject.AddComponent<BoxCollider>();
        collider.center = new Vector3(0.5f, 0.25f, 0);
        collider.size = new Vector3(0.4f, 0.5f, 0.1f);
        collider.isTrigger = true;
        m_Collider = collider;

        Vector3 size = Vector3.zero;
        // x is the camera x minus half the scene width at depth 1.6, minus 0.283. For example,
        // camera x 0 and width 4 give -2.283.
        float dis= Camera.main.transform.position.x-(CCTool.GetSceneSize(CharacterPos_Z).x / 2)+offset_X;
        gameObject.transform.position = new Vector3(dis, 0, CharacterPos_Z); 

       CCCharacterControl character=CCCharacterControl.CreateCharacter(ID, transform);
       m_AnimPlayer = character.Animation;
       character.Shadow.SetFollowRootTrans(character.Bone.MainBone.transform);
       character.Shadow.followY = false;
        gameObject.SetActive(false);
    }

    public void Show()
    {  
        gameObject.SetActive(true);
        StartCoroutine(StartShow());
    }

    IEnumerator StartShow()
    {
        // Taps count only while the animation is running.
        EnableTouch = true;
        yield return StartCoroutine(m_AnimPlayer.StartPlay(TabTale.Zenmenia.GameData.Instance.CA_Home_Tianboli));
        EnableTouch = false;
        gameObject.SetActive(false);
    }   

    public bool Touch()
    {
        if (!EnableTouch)
            return false;

        if (CCCollider.IsTouchCollider(m_Collider))
        {           
            // Hides the guide before the main character changes and the home scene is entered.
            gameObject.SetActive(false);
            m_CharacterManager.SetCharacter(m_CharacterID);
            GameMainController.EnterScene(GameSceneID.Home);
            return true;
        }
        return false;
    }
}

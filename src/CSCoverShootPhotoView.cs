/*
 * Takes a screenshot, shows it as this view's photo, saves it as a PNG in the temporary cache and
 * animates the photo into place. TakeShoot runs the capture and then waits for the animation. The
 * capture raises the cover signal with true before grabbing the screen and with false after. The
 * cover image therefore shows only while the shot is taken. Touch input is disabled for the whole
 * animation and turned back on at its end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using strange.extensions.signal.impl;
using TabTale;

/// <summary>
/// Carries the chosen CoverPhotoID to CSCoverControl, which sets its cover sprite from it.
/// </summary>
public class CSStartSelectedSingal:Signal<CoverPhotoID>{}

public class CoverShootPhotoView : GameView
{
    [Inject]
    public GameMainController m_MainControl { get; set; }
    [Inject]
    public SaveImageSignal m_SavePhotoSingal { get; set; }
    [Inject]
    public CSCoverShowSingal m_CoverShowSingal { get; set; }

    [SerializeField]
    private CoverPhotoID m_PhotoID;
    [SerializeField]
    private GameObject m_Selected;
    
    
    [SerializeField]
    private Image m_Photo;

    private Texture2D m_ShotTexture;


    public Image Photo { get { return m_Photo; } }

    private string m_SavePath;

    public string SavePath { get { return m_SavePath; } set { m_SavePath = value; } }
    public CoverPhotoID PhotoID { get { return m_PhotoID; } }

    protected override void Start()
    {
        base.Start();
    }

    public IEnumerator TakeShoot()
    {
        CaptureScreenshot();
        yield return StartCoroutine(DelayMove());
    }

    private void CaptureScreenshot()
    {
        m_CoverShowSingal.Dispatch(true);
        // The shot is taken at a width of 768 and turned into the sprite shown in m_Photo.
        m_ShotTexture = CCLoad.GetScreenShotWithWidth(768f);
        m_Photo.sprite = CCTool.TextureToSprite(m_ShotTexture);

        CCSound.Play(GameAudioType.Button_Photo);

        byte[] bytes = m_ShotTexture.EncodeToPNG();
        // The file name includes CCTool.GetTime, and the path is kept in SavePath for later use.
        var savePath = string.Format("{0}/shot_{1}.png", Application.temporaryCachePath, CCTool.GetTime());
        File.WriteAllBytes(savePath, bytes);
        m_SavePath = savePath;
        bytes = null;
        m_CoverShowSingal.Dispatch(false);
    }

    private IEnumerator DelayMove()
    {
        m_MainControl.SetTouchEnable(false);

        // The photo starts at the screen centre, converted to world space through the UI camera,
        // at 1.5× scale.
        m_Photo.transform.position = GameMainController.UICamera.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2));
        m_Photo.transform.localScale = Vector3.one * 1.5f;
        m_Photo.gameObject.SetActive(true);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * 2f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * 1.5f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // The photo moves to local (0, 22, 0) and shrinks to 0.5×. Over the same half second it
        // spins a full turn in two 180° legs.
        LeanTween.moveLocal(m_Photo.gameObject, new Vector3(0f, 22, 0f), 0.5f);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * 0.5f, 0.5f);
        LeanTween.rotateZ(m_Photo.gameObject, 180f, 0.25f);
        yield return new WaitForSeconds(0.25f);
        LeanTween.rotateZ(m_Photo.gameObject, 360f, 0.25f);
        yield return new WaitForSeconds(0.25f);

        GetComponentInChildren<ParticleSystem>().Play();
        
        m_MainControl.SetTouchEnable(true);
        // The selection marker appears only once the animation is done and touch is back on.
        SetSelectedEnable(true);
    }

    public void SetSelectedEnable(bool enable)
    {
        m_Selected.SetActive(enable);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The sprite is cleared before its texture is destroyed, so the image does not keep
        // pointing at a destroyed texture.
        m_Photo.sprite = null;
        if (m_ShotTexture != null)
        {
            Destroy(m_ShotTexture);
            m_ShotTexture = null;
        }
    }
	
}

/*
 * Shows a screenshot in a popup and decides, once the popup finishes closing, whether to keep it.
 * Start captures the screen, sizes the popup around the image and writes it as a PNG to the
 * temporary cache folder. The confirm button sets m_SavePhoto and closes the popup. PlayEnd then
 * either dispatches the file path through the save signal or deletes the file.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using System.IO;

public class PartyPhotoShot : CCPopupView
{
	#region Injects

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public SaveImageSignal m_SavePhotoSingal { get; set; }

	#endregion

    #region Field
    [SerializeField]
    private Image m_Photo;

    private Texture2D m_ShotTexture;

    private string m_SavePath;

    /// <summary>
    /// Set only by the confirm button and read once the close finishes.
    /// </summary>
    private bool m_SavePhoto = false;

    #endregion

    #region Cycle method
    protected override void Start()
    {
        base.Start();

        CaptureScreenshot(); 
    }

    void Update()
    {
        if (CCInput.GetKeyDown(KeyCode.B))
        {
            CaptureScreenshot();
        }
    }

    void CaptureScreenshot()
    {
        m_ShotTexture = CCLoad.GetScreenShot(1);
        SetPhoto();
        CCSound.Play(GameAudioType.Party_ScreenShoot);

        byte[] bytes = m_ShotTexture.EncodeToPNG();

        string filename = string.Format("{0}/shot_{1}.png", Application.temporaryCachePath, CCTool.GetTime());

        File.WriteAllBytes(filename, bytes);

        m_SavePath = filename;
    }

    void SetPhoto()
    {
        Sprite mSprite = CCTool.TextureToSprite(m_ShotTexture);
        var mRect = mSprite.rect;
        var _facter = 1f;
        // Wide shots are scaled to 400 high. For example, a 1920 by 1080 shot gives a factor of
        // 400/1080, about 0.37, and a rectangle of about 711 by 400.
        if (mRect.width > 400)
        {
            _facter = 400 / (mRect.height);
            mRect.width = mRect.width * _facter;
            mRect.height = 400;
        }
        // Adds fixed margins of 250 across and 108 down, so the example above gives a popup of
        // about 961 by 508.
        var _width = mRect.width + 166 + 84;
        var _height = mRect.height + 40 + 68;

        RectTransform _RectTransform = this.GetComponent<RectTransform>();
        _RectTransform.SetWidth(_width);
        _RectTransform.SetHeight(_height);

        m_Photo.sprite = CCTool.TextureToSprite(m_ShotTexture);
        // The image keeps its native pixel size and is shrunk by the same factor, so it fits the
        // space computed above.
        m_Photo.SetNativeSize();
        m_Photo.transform.localScale = Vector3.one * _facter;
    }
    #endregion

    #region Button Click

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);

        switch (button.ButtonID)
        {
            case GameButtonID.Popup_Sure:
            {
                m_SavePhoto = true;

                ClosePopup();

                break;
            }
            default:
            {
                break;
            }
        }
    }

    #endregion

    #region Close

    protected override void PlayEnd()
    {
        base.PlayEnd();

        if (m_SavePhoto)
        {
            m_SavePhotoSingal.Dispatch(m_SavePath);
        }
        else
        {
            if (File.Exists(m_SavePath))
            {
                File.Delete(m_SavePath);
            }
        }
    }

    #endregion

}

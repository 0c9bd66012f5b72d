// Stand-in for the video-player plugin's component: keeps its settings and whether it is playing; shows no video.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public string m_strFileName;
	public GameObject m_TargetMaterial;
	public GameObject m_objResize;
	public bool m_bLoop;
	public bool m_bAutoPlay;
	public bool m_bSupportRockchip;

	public bool IsPlaying { get; private set; }

	public void Play()
	{
		IsPlaying = true;
	}

	public void Stop()
	{
		IsPlaying = false;
	}
}

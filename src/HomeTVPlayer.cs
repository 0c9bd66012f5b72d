/*
 * Adds a looping, auto-playing MediaPlayerCtrl on the first Play or Stop. It uses the named video
 * file and renders to and resizes this object.
 */
using UnityEngine;

public class HomeTVPlayer : UnityEngine.MonoBehaviour
{
	private MediaPlayerCtrl m_Media;
	
	private void AddMedia()
	{
		// Later calls reuse the existing player.
		if(m_Media != null)
			return;
		
		m_Media = this.gameObject.AddComponent<MediaPlayerCtrl>();
        m_Media.m_bLoop = true;
        m_Media.m_bAutoPlay = true;
        m_Media.m_bSupportRockchip = true;
        m_Media.m_strFileName = "cocogirl.mp4";
        m_Media.m_TargetMaterial = this.gameObject;
        m_Media.m_objResize = this.gameObject;
	}
	
	public void Play()
	{
		AddMedia();
		m_Media.Play();
	}

	public void Stop()
	{
		AddMedia();
		m_Media.Stop();
	}
}

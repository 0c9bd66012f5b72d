/*
 * A static sound front end over a SoundManager fetched on first use. Background music goes to the
 * Music layer, one-shots and timed sounds go to the Main layer, and the GameObject overloads play
 * clips through an AudioSource on that object. Enum and scene overloads look names up in
 * GameAudioData and forward them to the string overloads. SetSoundEnable mutes or unmutes every
 * manager layer and records the flag; of the play methods here, only the GameObject overload with
 * a name checks that flag.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class CCSound
{
    public SoundManager m_SoundManager;
    private static CCSound _this;
    private static CCSound Instance
    {
        get
        {
            // The instance is created once and the manager fetched once through
            // CCTool.GetInstance, then reused for every later call.
            if (_this == null)
            {
                _this = new CCSound();

                _this.m_SoundManager = CCTool.GetInstance<SoundManager>();

            }
            return _this;
        }
    }

    static bool m_SoundEnable = true;


    public static void PlayBgMusic(GameSceneID ID)
    {
        string tMusicName = GameAudioData.Instance.GetBgName(ID);
        PlayBgMusic(tMusicName);
    }

    public static void PlayBgMusic(GameAudioType Type)
    {
        string tMusicName = GameAudioData.Instance.GetAudioName(Type);
        PlayBgMusic(tMusicName);
    }

    public static void PlayBgMusic(string musicName)
    {
        // The current music is stopped before the new name is played looped, so a new track
        // replaces the old one rather than layering over it.
        Instance.m_SoundManager.StopSoundLayer(SoundLayer.Music);
        List<string> tList = new List<string>();
        tList.Add(musicName);
        Instance.m_SoundManager.PlaySound(tList, SoundLayer.Music, true);
    }

    public static void StopBgMusic()
    {
        Instance.m_SoundManager.StopSoundLayer(SoundLayer.Music);

    }

	public static void Play(GameAudioType Type)
	{
		string tMusicName = GameAudioData.Instance.GetAudioName(Type);
		Play( tMusicName);
	}
	
	public static void PlayTimedSound(GameAudioType Type, float timeToPlay) {
		string tMusicName = GameAudioData.Instance.GetAudioName(Type);
		List<string> tList = new List<string>();
		tList.Add(tMusicName);
		Instance.m_SoundManager.PlayTimedSound(tList, SoundLayer.Main, timeToPlay);
	}

	public static void Play(string musicName)
	{
		List<string> tList = new List<string>();
		tList.Add(musicName);
		Instance.m_SoundManager.PlaySound(tList, SoundLayer.Main, false);
	}


    public static void SetSoundEnable(bool enable)
    {
        // When no manager was found, it returns without changing m_SoundEnable.
        if (Instance == null || Instance.m_SoundManager == null) { return; }

        if (enable)
        {
            Instance.m_SoundManager.UnMuteAllLayers(true);
        }
        else
        {
            Instance.m_SoundManager.MuteAllLayers();
        }
        m_SoundEnable = enable;
    }


    public static bool GetSoundEnable() {
        return m_SoundEnable;
    }


	/// <summary>
	/// Plays the specified gameobject --- parameters for Game objects audio and clises  pAudioName
	/// </summary>
	/// <param name="pGameObject">P game object.</param>
	/// <param name="pIsLoop">If set to <c>true</c> p is loop.</param>
	public static void Play(GameObject pGameObject , GameAudioType pTargetType, bool pIsLoop = false)
	{
		string tAudioName = GameAudioData.Instance.GetAudioName(pTargetType);
		Play( pGameObject, tAudioName , pIsLoop );
	}

	/// <summary>
	/// Plays the specified gameobject --- parameters for Game objects audio and clises  pAudioName
	/// </summary>
	/// <param name="pGameObject">P game object.</param>
	/// <param name="pIsLoop">If set to <c>true</c> p is loop.</param>
	public static void Play(GameObject pGameObject , string pAudioName, bool pIsLoop = false)
	{
		
		// An empty name, as GameAudioData returns for an unmapped type, plays nothing.
		if (string.Compare(pAudioName, string.Empty) == 0) { return ;  }
		
		if(!GetSoundEnable()) {  return ;   }
		
		// Clips load from Resources under Sounds/; for example, the name click loads Sounds/click.
		pAudioName = "Sounds/" + pAudioName;
		
		AudioSource mAudioSource = pGameObject.GetComponent<AudioSource>();
		
		if (mAudioSource == null) {
			
			// A source is added on first use, so later calls on the same object reuse it.
			mAudioSource = pGameObject.AddComponent<AudioSource>();
			
		}
		
		AudioClip mAudioClip = Resources.Load(pAudioName, typeof(AudioClip)) as AudioClip;
		
		if (mAudioClip == null) {
			
			return ;
			
		}
		
		if (mAudioSource.clip != null && string.Compare( mAudioSource.clip.name, mAudioClip.name) == 0) {
			//上一次也是loop模式就不继续更改了
			if (mAudioSource.loop) {   return ;  }
			
			if (mAudioSource.loop) {  mAudioSource.loop = false; }
			
			else { mAudioSource.loop = true; if (!mAudioSource.isPlaying) mAudioSource.Play (); }
			
		}
		
		
		// The previous clip is unloaded from memory before the new one is assigned and played.
		if (mAudioSource.clip != null) {  Resources.UnloadAsset(mAudioSource.clip); mAudioSource.clip = null; }
		
		
		mAudioSource.loop = pIsLoop;
		
		mAudioSource.clip = mAudioClip;
		
		mAudioSource.Play();
		
	}
	
	public static void Stop(GameObject pGameObject)
	{
		AudioSource mAudioSource = pGameObject.GetComponent<AudioSource>();
		// Only clears the clip, without unloading it; nothing happens when the object has no
		// AudioSource.
		if (mAudioSource != null ) {  mAudioSource.clip = null; }
	}


}

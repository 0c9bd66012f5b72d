/*
 * Drives the main home character. When idle, it waits three seconds and walks the character back
 * toward the camera's x if it has drifted too far. Walks turn, move and turn back in a coroutine.
 * The character can also be dragged along the floor collider, after which it falls back down.
 * Swapping characters plays outro and intro animations while the bar and touch are disabled.
 * Coroutines are started and stopped by name, and InMove, which StopMove and WaitToMove branch on,
 * marks whether a walk is in progress.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;

public class HomeControlCharacter : GameView
{
	/// <summary>
	/// Limit on the character's x while it is dragged.
	/// </summary>
	private const float MaxCharacterX = 3.41f;
	/// <summary>
	/// Walk speed in world units per second.
	/// </summary>
	private const float MOVESPEED = 0.5f;
	private const float Character_Z = 1;
	private CCCharacterAnimation mCharacterPlayer;
	private Transform mCharacterRootTrans;
	/// <summary>
	/// Target x read by StartMoveTo.
	/// </summary>
	private float mEndPosX;
	private float mWaitTime;
	public bool InMove;
	
	private Collider mFloorCollider;
	private Collider mCharacterCollider;
	
	private CCAnimationData m_AniWalk;
	private CCAnimationData m_AniStand;
	private CCAnimationData m_AniDrag;
	
	private HomeControlBar m_Bar;
	
	[Inject]
	public CCCharacterManager m_CharacterManager{get; set;}
	[Inject]
	public GameMainController m_MainControl{get;set;}
	
	protected override void Start()
	{
		base.Start();
		m_AniWalk = GameData.Instance.CA_Walk;
		m_AniStand = GameData.Instance.CA_Basic_Standby_01;
		m_AniDrag = GameData.Instance.CA_Home_Drag;
		m_Bar = GameObject.FindObjectOfType<HomeControlBar>();
		
		HomeControlBg bg = GameObject.FindObjectOfType<HomeControlBg>();
		if(bg != null)
		{
			// Drag positions are taken from the background's character collider.
			mFloorCollider = bg.CharacterCollider;
		}
		InitCharacter();
		WaitToMove();
	}
		
	private void InitCharacter()
	{
		HomeAnimationData HomeAni = new HomeAnimationData();
		// Installs and starts the home animation set on the current main character, then places
		// its root at x 0, y 0, z 1.
		CCCharacterAnimation Player = m_CharacterManager.MainCharacter.Animation;
		
		Player.SetAnimationData(HomeAni);
		Player.SwitchAnimation();
		
		mCharacterRootTrans = m_CharacterManager.MainCharacter.transform;
		mCharacterPlayer = m_CharacterManager.MainCharacter.Animation;
		mCharacterRootTrans.position = Vector3.forward*Character_Z;
		
		mCharacterCollider = mCharacterRootTrans.GetComponent<Collider>();
	}
	
	/// <summary>
	/// Cancels any running walk or stop so only one walk runs. Stopping by name only affects
	/// coroutines started by name, as all of these are.
	/// </summary>
	public void MoveTo(float endX)
	{
		mEndPosX = endX;
		
		StopCoroutine("StartStopMove");
		StopCoroutine("StartMoveTo");
		StartCoroutine("StartMoveTo");
	}
	
	/// <summary>
	/// While walking, this halts the tween and runs StartStopMove, which restarts the idle wait.
	/// While idle, it only cancels the pending wait.
	/// </summary>
	public void StopMove()
	{
		if(InMove)
		{
			InMove = false;
			CCAction.Stop(mCharacterRootTrans.gameObject);
			StopCoroutine("StartMoveTo");
			StopCoroutine("StartStopMove");
			StartCoroutine("StartStopMove");
		}
		else
		{
			StopCoroutine("StartWaitMove");
		}
	}
	
	private IEnumerator StartMoveTo()
	{
		InMove = true;
		float curX = mCharacterRootTrans.position.x;
		float offset = Mathf.Abs(mEndPosX - curX);
		// Duration is distance over speed, so 1.5 units take 3 s.
		float time = offset / MOVESPEED;
		// Turns +90° on y to walk toward larger x, and -90° otherwise.
		Vector3 MoveEulerAngles = Vector3.up * 90;
		if(mEndPosX < curX)
		{
			MoveEulerAngles = Vector3.up * -90;
		}
		
		mCharacterPlayer.PlayAnimation(m_AniWalk);
		
		CCAction.RotateTo(mCharacterRootTrans.gameObject, MoveEulerAngles, 0.2f);
		yield return new WaitForSeconds(0.2f);

		CCAction.MoveX(mCharacterRootTrans.gameObject, mEndPosX, time);
		yield return new WaitForSeconds(time);

		CCAction.RotateTo(mCharacterRootTrans.gameObject, Vector3.zero, 0.2f);
		yield return new WaitForSeconds(0.2f);

		mCharacterPlayer.PlayAnimation(m_AniStand);
		
		// A walk that finishes on its own does not start a new idle wait.
		InMove = false;
	}
	
	private IEnumerator StartStopMove()
	{
		CCAction.RotateTo(mCharacterRootTrans.gameObject, Vector3.zero, 0.2f);
		yield return new WaitForSeconds(0.2f);
		mCharacterPlayer.PlayAnimation(m_AniStand);
		WaitToMove();
	}
	
	public void WaitToMove()
	{
		// While walking, the character stops if it is heading away from the camera's x, or
		// retargets to the camera's current x if heading toward it. When idle, the three-second
		// wait restarts.
		if(InMove)
		{
			if(EnableStopMove())
				StopMove();
			else if(EnableResetMove())
				MoveTo(Camera.main.transform.position.x);
		}
		else
		{
			StopCoroutine("StartWaitMove");
			StartCoroutine("StartWaitMove");
		}
	}
	
	private IEnumerator StartWaitMove()
	{
		yield return new WaitForSeconds(3);
		// Allowed drift is half the visible scene width at the character's depth, minus 0.3. For
		// example, a width of 8 allows 3.7 units before the character walks back.
		float max_offset = CCTool.GetSceneSize(mCharacterRootTrans.position.z).x/2.0f - 0.3f;
		float offset = Mathf.Abs( mCharacterRootTrans.position.x - Camera.main.transform.position.x) ;
		if(offset > max_offset)
		{
			float endPos = Camera.main.transform.position.x;
			MoveTo(endPos);
		}
	}
	
	private bool EnableStopMove()
	{
		if(InMove)
		{
			bool MoveRight = mEndPosX > mCharacterRootTrans.position.x;
			bool CameraLess = Camera.main.transform.position.x > mCharacterRootTrans.position.x;
			
			if( ( MoveRight && !CameraLess ) || ( !MoveRight && CameraLess ) )
			{
				return true;
			}
		}
		
		return false;
	}
	
	private bool EnableResetMove()
	{
		if(InMove)
		{
			bool MoveRight = mEndPosX > mCharacterRootTrans.position.x;
			bool CameraLess = Camera.main.transform.position.x > mCharacterRootTrans.position.x;
			
			if( ( MoveRight && CameraLess ) || ( !MoveRight && !CameraLess ) )
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void ResetMove()
	{
		MoveTo(Camera.main.transform.position.x);
	}
	
	private Vector3 Move_Offset;
	[HideInInspector]
	public bool InDrag;
	private bool EnableDrag = true;
	
	private void InitOffset()
	{
		// Keeps the pointer's screen offset from the character's root so the character does not
		// jump under the pointer.
		Vector3 Pos = CCTool.GetSceneToScreenPos( mCharacterRootTrans.position );
		Pos.z = 0;
		Move_Offset = Input.mousePosition - Pos;
	}

	public void OnDragStart()
	{
		if(!EnableDrag)
			return;
		
		// A drag starts only when the press hits the character collider. StartStopMove is
		// cancelled right after StopMove so its stand animation cannot replace the drag animation.
		if( CCCollider.GetColliderHit(mCharacterCollider, Input.mousePosition).collider != null )
		{
			InitOffset();
			InDrag = true;
			StopMove();
			StopCoroutine("StartStopMove");
			mCharacterPlayer.PlayAnimation(m_AniDrag);
			CCSound.Play(this.gameObject, GameAudioType.Character_Home_StartDrag);
		}
	}

	public void OnDragMove()
	{
		Vector3 pos = Input.mousePosition - Move_Offset;
		Vector3 worldPos = CCCollider.GetColliderPos( mFloorCollider, pos );
		
		// A zero vector counts as no floor hit and leaves the character where it is.
		if(worldPos != Vector3.zero)
		{
			// Keeps y at 0 or above and x within ±3.41.
			worldPos.y = Mathf.Max(0, worldPos.y);
			worldPos.x = Mathf.Clamp(worldPos.x, -MaxCharacterX, MaxCharacterX);
			mCharacterRootTrans.position = worldPos;
		}	
	}
	
	public void OnDragEnd()
	{
		InDrag = false;
		StartCoroutine(FallDown());
		CCSound.Stop(this.gameObject);
	}
	
	private IEnumerator FallDown()
	{
		// Drags are blocked until the fall ends. The fall time is half the height in seconds, so y
		// 1 drops in 0.5 s.
		EnableDrag = false;
		float time = mCharacterRootTrans.position.y/2;
		CCAction.MoveY(mCharacterRootTrans.gameObject, 0.02f, time);
		yield return new WaitForSeconds(time);
		
		mCharacterPlayer.SwitchAnimation();
		EnableDrag = true;
	}
	
	public bool IsTouchCharacter()
	{
		if( CCCollider.GetColliderHit(mCharacterCollider, Input.mousePosition).collider != null )
		{
			return true;
		}
		
		return false;
	}
	
	public void SetCharacter(GameCharacterID ID)
	{
		StartCoroutine( DelaySetCharacter(ID) );
	}
	
	private HomePrompt m_prompt;
	/// <summary>
	/// Hides the prompt, blocks touch and automatic animation switching, and slides the bar out
	/// before the outro plays. Each later step waits for the one before it, and touch, the bar and
	/// the prompt come back only after the intro finishes.
	/// </summary>
	private IEnumerator DelaySetCharacter(GameCharacterID ID)
	{
		m_prompt = GameObject.FindObjectOfType<HomePrompt>();
		m_prompt.gameObject.SetActive(false);
		m_MainControl.SetTouchEnable(false);
		mCharacterPlayer.SetAutoSwithEnable(false);
		StartCoroutine( m_Bar.Hide() );
		
		// The new character appears at the old character's position, with x reset to the camera's
		// x.
		Vector3 showPos = m_CharacterManager.MainCharacter.transform.position;
	
		yield return StartCoroutine( mCharacterPlayer.StartPlay(GameData.Instance.CA_Home_Out));
		
		m_CharacterManager.SetCharacter(ID);
		m_CharacterManager.InitMainCharacter();
		
		HomeAnimationData HomeAni = new HomeAnimationData();
		CCCharacterAnimation Player = m_CharacterManager.MainCharacter.Animation;
		Player.SetAnimationData(HomeAni);
		Player.SetAutoSwithEnable(false);
		mCharacterRootTrans = m_CharacterManager.MainCharacter.transform;
		mCharacterPlayer = m_CharacterManager.MainCharacter.Animation;
		
		CCCharacterControl character = m_CharacterManager.MainCharacter;
		character.Shadow.gameObject.SetActive(false);
		
		// The new character plays its prepare animation parked at x 100, with its shadow hidden.
		mCharacterRootTrans.position = new Vector3(100, 0, 0);
		yield return StartCoroutine( mCharacterPlayer.StartPlay(GameData.Instance.CA_Party_Prepare_01));
		mCharacterRootTrans.position = showPos;
		CCPosition.Set_X(mCharacterPlayer.transform, Camera.main.transform.position.x);
		
		character.Shadow.transform.position = new Vector3(100, 100, 100);
		character.Shadow.gameObject.SetActive(true);
		
		// Refreshed so touch tests hit the new character's collider.
		mCharacterCollider = mCharacterRootTrans.GetComponent<Collider>();
		
		yield return StartCoroutine( mCharacterPlayer.StartPlay(GameData.Instance.CA_Home_In));
		
		mCharacterPlayer.SetAutoSwithEnable(true);
		mCharacterPlayer.SwitchAnimation();
		
		yield return StartCoroutine( m_Bar.Show() );
		m_MainControl.SetTouchEnable(true);
		
		m_prompt.SetFollowTarget(character.transform);
		m_prompt.gameObject.SetActive(true);
	}
}

/*
 * Builds a playable character from the loaded "player" object and links its animation, dress,
 * touch, bone and shadow components. CreateCharacter loads the object and then calls
 * Dress.SetCharacter, so Awake must already have filled m_DressControl by then. The shadow is made
 * lazily, either by the Shadow property or in Start, with one fixed scale, and later layer and
 * active changes are copied onto it. InitShadow pins the main bone at a fixed point and makes the
 * shadow follow that bone without following its height.
 */
using UnityEngine;
using LitJson;
using TabTale;

public class CCCharacterControl : MonoBehaviour
{
	public GameCharacterID CharacterID;
	CCCharacterAnimation m_Animation;
	CCCharacterDress m_DressControl;
	CCCharacterTouch m_Touch;
	CCCharacterBoneControl m_Bone;

	public GameShadow m_Shadow;
	
	CapsuleCollider m_colider;
	Quaternion m_StartRotation;
	public CCCharacterAnimation Animation
	{
		get
		{	return m_Animation;}
	}
	public CCCharacterDress Dress
	{
		get
		{	return m_DressControl;}
	}
	public CCCharacterBoneControl Bone
	{
		get
		{	return m_Bone;}
	}
	/// <summary>
	/// Creates and caches the shadow on first use with the same scale as Start, so whichever runs
	/// first makes the only shadow and the other reuses it.
	/// </summary>
	public GameShadow Shadow
	{
		get
		{
			if( m_Shadow == null)
			{	m_Shadow = GameShadow.Create(transform,transform.parent);
				m_Shadow.SetScale(new Vector3(0.8f,1f,1.3f));
			}
			return m_Shadow;
		}
	}
	/// <summary>
	/// Returns the existing component or adds a new one, so after Awake the animation and dress
	/// fields are never null.
	/// </summary>
	T GetControl<T>() where T:Component
	{
		T control = GetComponent<T>();
		if( control == null)
		{	control = gameObject.AddComponent<T>();
		} 
		return control;
	}
	public static CCCharacterControl CreateCharacter(GameCharacterID ID,Transform parent)
	{
		GameObject player = CCLoad.LoadGameObject("player",parent,true);
		CCCharacterControl control = player.GetComponent<CCCharacterControl>();
		control.CharacterID = ID;
		control.Dress.SetCharacter(ID);
		return control;
	}
	void Awake()
	{
		m_Animation = GetControl<CCCharacterAnimation>();
		m_DressControl = GetControl<CCCharacterDress>();
		// Touch and bone controls are only looked up in children and never added, so either can be
		// null; PlayTouch checks for this.
		m_Touch = GetComponentInChildren<CCCharacterTouch>();
		m_colider = GetComponent<CapsuleCollider>();
		m_Bone = GetComponentInChildren<CCCharacterBoneControl>();
		// Captured once so SetDefaultPositon can restore the rotation the object had when it woke.
		m_StartRotation = transform.rotation;
	}
	void Start()
	{
		if(m_Shadow == null)
		{	m_Shadow = GameShadow.Create(transform,transform.parent);
			m_Shadow.SetScale(new Vector3(0.8f,1f,1.3f));
		} 		
	}
	
	public bool PlayTouch()
	{
		// Returns false when there is no touch or animation control, or when the touch hit no
		// part, so callers can tell whether an animation started.
		if( m_Touch == null || m_Animation == null) return false;
		CharacterPart part= m_Touch.GetTouchPart();
		if( part == CharacterPart.Non)
			return false;
		m_Animation.PlayTouch(part);
		return true;
	}
	public bool IsTouch()
	{
		return CCCollider.GetHitEnable(m_colider,Input.mousePosition);
	}
	public void SetLayer(int layer)
	{
		Transform[] array = this.GetComponentsInChildren<Transform>();
		foreach(Transform t in array)
		{	t.gameObject.layer = layer;
		}
		// Going through Shadow here also creates the shadow if it does not exist yet.
		Shadow.gameObject.layer = layer;
	}
	public void SetActive(bool Enable)
	{	Shadow.gameObject.SetActive(Enable);
		this.gameObject.SetActive(Enable);
	}
	public void SetDefaultPositon()
	{
		this.transform.position = Vector3.zero;
		this.transform.localScale = Vector3.one;
		this.transform.rotation =m_StartRotation;
	}
	public void InitShadow()
	{
		// The main bone is placed at world (0.02, 0, 0), the same value given to RootOffset below,
		// and the shadow then follows it with followY off.
		Bone.MainBone.transform.position = new Vector3(0.02f,0f,0f);
		Shadow.ResetRootOffset();
		Shadow.SetFollowRootTrans(Bone.MainBone.transform);
		Shadow.RootOffset = new Vector3(0.02f,0,0);
		Shadow.followY = false;
	}
}

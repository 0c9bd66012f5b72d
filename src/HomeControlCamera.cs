/*
 * Pans the main camera horizontally across the home room. A drag moves the camera by the pixel
 * delta times MoveScale, which is the world width per screen pixel measured by raycasting the
 * floor collider. On release, a fast flick glides on with an ease-out tween; otherwise the camera
 * eases back inside ±Max_X. SetAutoMove picks a direction when x falls in an edge zone, and Update
 * then steps the camera every frame until StopAutoMove is called.
 */
using UnityEngine;

public class HomeControlCamera : MonoBehaviour
{
	private enum AutoMoveType
	{
		None,
		Left,
		Right,
	}

	/// <summary>
	/// Horizontal half-range for a 16:9 screen.
	/// </summary>
	private const float MaxOffset_X = 2.2f; 
	/// <summary>
	/// World units per frame, so auto-move speed follows the frame rate.
	/// </summary>
	private const float AutoMoveSpeed = 0.03f;
	private Transform mCameraTrans;
	private float StartTime;
	private float StartX;
	private Collider mFloorCollider;
	/// <summary>
	/// -1 means not yet computed. The first read of Max_X fills it in and it is never recomputed.
	/// </summary>
	private float mMax_X = -1;
	private float MoveScale;
	private AutoMoveType mMoveType;
	private float AutoMoveWidth;
	
	public Collider FloorCollider
	{
		set
		{
			mFloorCollider = value;
			InitCollider();
		}
		get{ return mFloorCollider;}
	}
	
	private float Max_X
	{
		get
		{
			if(mMax_X < 0)
			{
				// At 16:9 left is 0 and the limit is 2.2. At 4:3 left is about 1.778 - 1.333 =
				// 0.444, giving about 2.2 + 0.2 = 2.4. Screens wider than 16:9 lower the limit.
				float ratio = (float)Screen.width / (float)Screen.height;
				float left = 16.0f / 9.0f - ratio;
				float coef = 0.45000005f;
				mMax_X =  left* coef + MaxOffset_X;
			}
			return mMax_X;
		}
	}
	
	private void Start()
	{
		mCameraTrans = Camera.main.transform;
		InitAutoMoveArea();
		HomeControlBg BG = GameObject.FindObjectOfType<HomeControlBg>();
		FloorCollider = BG.BgCollider;
	}
	
	private void Update()
	{
		UpdateMove();
	}
	
	private void InitCollider()
	{
		// Casts two rays 100 px apart at the pointer's current height and compares where they hit
		// the floor. For example, hits 0.5 world units apart give a MoveScale of 0.005 per pixel.
		// If either ray misses within 1000 units, MoveScale keeps its previous value, which is 0
		// before any hit.
		float Height = Input.mousePosition.y;
		
		float DivX_1 = Screen.width / 2 - 50;
		float DivX_2 = Screen.width / 2 + 50;
		float DivWidth = Mathf.Abs( DivX_1 - DivX_2 );
		
		Vector3 Div_1 = new Vector3(DivX_1, Height, 0);
		Vector3 Div_2 = new Vector3(DivX_2, Height, 0);
		
		Ray ray_1 = Camera.main.ScreenPointToRay( Div_1 );
		Ray ray_2 = Camera.main.ScreenPointToRay( Div_2 );
		
		RaycastHit hit_1;
		if(!FloorCollider.Raycast(ray_1, out hit_1, 1000))
			return;
		
		RaycastHit hit_2;
		if(!FloorCollider.Raycast(ray_2, out hit_2, 1000))
			return;
		
		float Width = Mathf.Abs( (hit_1.point - hit_2.point).x );
		MoveScale = Width / DivWidth;
	}
	
	public void OnDragStart()
	{
		StartTime = Time.time;
		
		// Re-measured at each drag start because the scale depends on the pointer's height.
		InitCollider();
		
		StartX = mCameraTrans.position.x;
		
		// Stops any glide or snap tween so it does not fight the drag.
		CCAction.Stop( mCameraTrans.gameObject );
	}
	
	public void OnDragMove(DragGesture pDragGesture)
	{
		float New_X = pDragGesture.DeltaMove.x * MoveScale;
		
		float NowX = mCameraTrans.position.x;
		NowX += New_X;
		// While dragging, the camera may pass the limit by 0.2 units; OnDragEnd pulls it back.
		NowX = Mathf.Clamp(NowX, -(Max_X+0.2f), (Max_X+0.2f));
		
		CCPosition.Set_X(mCameraTrans, NowX);
	}
	
	public void OnDragEnd(DragGesture pDragGesture)
	{
		// Net displacement since the drag began. Only its sign is used, as the glide direction.
		float NewX = mCameraTrans.position.x - StartX;
		
		// velocity, pixels per second
		float speedInPixelsPerSecond = Mathf.Abs( pDragGesture.DeltaMove.x ) / Time.deltaTime;
		
		// slide the inertion camera, if the drag velocity exceeds threshold
		if(speedInPixelsPerSecond > 200
			&& NewX != 0)
		{	
			// slide time proportional to speed, i.e. fast slide - fast deceleration
			
			float Dir = NewX/Mathf.Abs(NewX);
			// At 1000 px/s the offset is 2 units and the glide lasts 0.7 s. At 300 px/s the offset
			// is 0.6 units and the glide lasts 0.21 s.
			float offsetX = Dir*speedInPixelsPerSecond/500;
			
			// The glide target is clamped to ±Max_X.
			float EndPosX = SetEndPos(offsetX + mCameraTrans.position.x);
			
			float Time = Mathf.Abs(offsetX*0.35f);
			
			// min value
			Time = Mathf.Max(Time, 0.2f);
			
			CCAction.Stop( mCameraTrans.gameObject );
			
			CCAction.MoveX(mCameraTrans.gameObject, EndPosX, Time, LeanTweenType.easeOutSine);
			
			Debug.Log( "speed=" + speedInPixelsPerSecond + " time="+Time +"offset="+offsetX);
		}
		// otherwise move back into range, if it's outside it
		else
		{
			float EndPosX = mCameraTrans.position.x;
			// Only a camera outside ±Max_X gets a snap tween.
			float Max = SetEndPos(EndPosX);
			
			if(EndPosX != Max)
			{
				CCAction.Stop( mCameraTrans.gameObject );
				CCAction.MoveX(mCameraTrans.gameObject, Max, 0.2f, LeanTweenType.easeOutSine);
			}
		}
	}
	
	protected float SetEndPos(float endPos)
	{
		endPos = Mathf.Clamp(endPos, -Max_X, Max_X);
		
		return endPos;
	}

	private void InitAutoMoveArea()
	{
		// Each edge zone is a sixth of the screen width, for example 200 px on a 1200 px screen.
		AutoMoveWidth = Screen.width / 6.0f;
	}

	/// <summary>
	/// x is a screen x in pixels. Any x between the two zones clears auto-move.
	/// </summary>
	public void SetAutoMove(float x)
	{
		if(x < AutoMoveWidth)
		{
			mMoveType = AutoMoveType.Left;
		}
		else if(x > Screen.width - AutoMoveWidth)
		{
			mMoveType = AutoMoveType.Right;
		}
		else
		{
			mMoveType = AutoMoveType.None;
		}
	}
	
	public void StopAutoMove()
	{
		mMoveType = AutoMoveType.None;
		CCAction.Stop( mCameraTrans.gameObject );
	}
	
	private void UpdateMove()
	{
		switch(mMoveType)
		{
		// The left zone increases x and the right zone decreases it, each clamped to ±Max_X.
		case AutoMoveType.Left:
			float NowXLeft = mCameraTrans.position.x;
			NowXLeft += AutoMoveSpeed;
			NowXLeft = SetEndPos(NowXLeft);
			CCPosition.Set_X(mCameraTrans, NowXLeft);
			break;
		case AutoMoveType.Right:
			float NowXRight = mCameraTrans.position.x;
			NowXRight -= AutoMoveSpeed;
			NowXRight = SetEndPos(NowXRight);
			CCPosition.Set_X(mCameraTrans, NowXRight);
			break;
		default :
			break;
		}
	}
	
	public void MoveIn()
	{
	}
	
	public void MoveOut()
	{
	}
}

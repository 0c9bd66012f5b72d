/// <summary>
/// Drops a star in with a sound and animation, and after 0.3 seconds lets the player touch it and
/// starts an occasional wobble. A touch release, a pointer exit or an eight-second timer leads to
/// MoveToEnd. MoveToEnd raises StartMoveEvent, flies the animated child to m_EndPos in 0.6 seconds,
/// then raises EndMoveEvent with m_StatusValue and destroys the object.
/// </summary>
public class GameMoveStar : TabTale.GameView {
	
	[UnityEngine.HideInInspector]
	public int m_StatusValue;
	[UnityEngine.HideInInspector]
	public int KeyIndex;
	UnityEngine.Vector3 m_StartPos;
	UnityEngine.Vector3 m_EndPos;
	/// <summary>
	/// Set by the first MoveToEnd call, so the flight and StartMoveEvent happen at most once,
	/// whichever of touch or timer comes first.
	/// </summary>
	bool mIsFinished;

	public System.Action<GameMoveStar> StartMoveEvent = delegate { };
	public System.Action<int> EndMoveEvent = delegate { };
	public bool mIsCanPress { get; set; }

	[UnityEngine.HideInInspector]
	public bool IsRemoved = false;

	[UnityEngine.HideInInspector]
	public bool isAdded = false;

	protected override void Start () {
		base.Start();
		EventTriggerListener.Get (gameObject).onUp = onButtonClick;
		EventTriggerListener.Get(gameObject).onExit = onExit;
	}

	void onExit(UnityEngine.GameObject pObj) {

		TrggerEvent();
	}

	public void init(UnityEngine.Vector3 pStartPos,UnityEngine.Vector3 pFinishPos,int starValue,int index)
	{
		KeyIndex = index;
		m_StartPos = pStartPos;
		m_EndPos = pFinishPos;
		m_StatusValue = starValue;
		StartCoroutine (moveStart());
	}

	System.Collections.IEnumerator moveStart()
	{
		CCSound.Play(GameAudioType.Gift_Star_Drop);
		GetComponentInChildren<UnityEngine.Animation> ().Play("Star_Move_Aniamtion");
		yield return new UnityEngine.WaitForSeconds(0.3f);
		mIsCanPress = true;
		// Started by name so that StopCoroutine("PlayShake") in IMoveToEnd can stop it.
		StartCoroutine ("PlayShake");
		yield return new UnityEngine.WaitForSeconds(8.0f);
		MoveToEnd ();
	}

	public void MoveToEnd()
	{
		if(mIsFinished)
			return;
		
		GetComponentInChildren<UnityEngine.Animation> ().Stop();
		mIsFinished = true;
		if (StartMoveEvent != null)
			StartMoveEvent (this);
		StartCoroutine (IMoveToEnd());
	}

	System.Collections.IEnumerator IMoveToEnd()
	{
		StopCoroutine ("PlayShake");
		mIsCanPress = false;

		UnityEngine.Transform star = transform.GetComponentInChildren<UnityEngine.Animation> ().transform;;
		float x = (star.position.x+m_EndPos.x)/2.0f;
		// Control point sits 0.3 left of the x midpoint at y 0; e.g. star x 2 and end x 4 give a
		// point at x 2.7.
		UnityEngine.Vector3 MiddlePos = new UnityEngine.Vector3 (x-0.3f, 0, star.position.z);
		UnityEngine.Vector3[] paths = new UnityEngine.Vector3[]{star.position,MiddlePos,MiddlePos,m_EndPos};
		LeanTween.move(star.gameObject, paths, 0.6f);
		yield return new UnityEngine.WaitForSeconds (0.6f);
		if (EndMoveEvent != null)
			EndMoveEvent(m_StatusValue);
		isAdded = true;
		Destroy (gameObject);
	}

	public void onButtonClick(UnityEngine.GameObject pObj)
	{
		TrggerEvent();
	}

	public void TrggerEvent()
	{
		if (!mIsCanPress)
			return;
		
		CCSound.Play(GameAudioType.Button_StarTouch);
		MoveToEnd();
	}

	System.Collections.IEnumerator PlayShake()
	{
		while (true) {
			// The int overload excludes the upper bound, so waits are 3 or 4 seconds.
			int time = UnityEngine.Random.Range(3,5);
			yield return new UnityEngine.WaitForSeconds(time);
			GetComponentInChildren<UnityEngine.Animation>().Play("Star_Punch");
		}

	}
}

/*
 * Builds and recycles the race track. On registration it reads the start and end marker objects
 * and takes the track length as their distance along z. It then scatters barrier copies along that
 * length under a new sibling object, and adds every material of the 3D scene to the shared game
 * data list. During the race, ChangeTrackPos jumps either of the two track segments forward once
 * it falls behind a z threshold that grows with the index passed in.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class RaceSceneTrackControl : GameView {

	/// <summary>
	/// Spacing along z between generated barriers; it also sets how many fit on the track.
	/// </summary>
	private const float GenerBarrierInterval = 180;

	private GameObject mStartPoint;

	private GameObject mEndPoint;

	public float mTrackLength;

	/// <summary>
	/// Z length of one track segment. The two segments together cover 884, so a segment that falls
	/// behind jumps by twice this to land in front of the other.
	/// </summary>
	private float OnTrackLength = 442;

	private Vector3 startpos;

	private Vector3 endpos;

	[SerializeField]
	private GameObject TrackOne;

	[SerializeField]
	private GameObject TrackTwo;

	[SerializeField]
	private List<TrackBarrierCollierControl> barrieModels;


	[SerializeField]
	private TrackBarrierCollierControl guideGameobjectPrefabs;


	private GameData mData;

	public Vector3 StartPos{
		get{
			return startpos;
		}
	}

	public Vector3 EndPos{
		get{
			return endpos;
		}
	}

	protected override void OnRegister ()
	{
		base.OnRegister ();
		mStartPoint = GameObject.Find ("race_waystar_1");
		mEndPoint = GameObject.Find ("race_wayfinal_1");

		startpos = mStartPoint.transform.position;
		endpos = mEndPoint.transform.position;

		// Only the z distance counts, e.g. start z 20 and end z 1020 give 1000; x and y
		// differences are ignored.
		mTrackLength = Mathf.Abs (endpos.z - startpos.z);

		mData = GameData.Instance;

		// GenerBarriers and addMateralTrack both read mTrackLength or mData, so they must run
		// after those are set above.
		GenerBarriers ();

		addMateralTrack ();
	}


	private void addMateralTrack(){
		Renderer[] sceneRenderers = GameMainController.Scene_3D.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < sceneRenderers.Length; i++) {
			Renderer mRen = sceneRenderers [i];
			for(int j = 0; j < mRen.materials.Length;j++){
				mData.needChangeWithTimeList.Add (mRen.materials [j]);
			}
			
		}

	}

	//按节点移动
	public void ChangeTrackPos(int index){
		// Example: index 1 gives 156 + 442 = 598, so a segment at z 500 moves to 500 + 884 = 1384,
		// while one at z 942 stays put.
		float conditionValue = 156 + index * OnTrackLength;
		if (TrackOne.transform.position.z < conditionValue) {
			TrackOne.transform.position += new Vector3 (0, 0, 2 * OnTrackLength);
		}
		if (TrackTwo.transform.position.z < conditionValue) {
			TrackTwo.transform.position += new Vector3 (0, 0, 2 * OnTrackLength);
		}
	}

	protected void GenerBarriers()
	{
		GameObject mCache = new GameObject("BarriersGround");
		mCache.transform.SetParent(transform.parent);
		// Example: a length of 1000 gives ceil(5.56) - 1 = 5 barriers, at z 150, 330, 510, 690 and
		// 870.
		int count = Mathf.CeilToInt(mTrackLength / GenerBarrierInterval) - 1;

		if (barrieModels == null || barrieModels.Count <= 0)
			return;

		for (int i = 0; i < count ; i++)
		{
			GameObject obj;
			float offsetPos = 0;
			// When the guide is needed, the first slot gets the guide object at z 50 on the centre
			// line instead of a random barrier.
			if (i == 0 && mData.mNeedGuide == true) {
				obj = CCTool.AddChild(mCache, guideGameobjectPrefabs.gameObject);
				obj.transform.localPosition = new Vector3(offsetPos, 0, 50);
			}else{
				int index = Random.Range(0, barrieModels.Count);
				obj = CCTool.AddChild(mCache, barrieModels[index].gameObject);
				if (barrieModels [index].modeltype == ModelType.SignalLine) {
					// Random.Range with ints excludes the upper bound, so this picks -1, 0 or 1,
					// giving an x offset of -9, 0 or 9.
					offsetPos = Random.Range (-1, 2) * 9;
				} 
				obj.transform.localPosition = new Vector3(offsetPos, 0, i*GenerBarrierInterval + 150);
			}

			

		}
	}

}

/*
 * Slides a promotion button between a hidden and a shown local position. Start parks it hidden.
 * While showing is wanted, Update polls the location manager at most once a second; once the
 * more-apps slot is ready, it tweens the button in and clears hideIfNotReady, which stops the
 * polling. The show-or-hide signal is subscribed only between OnRegister and OnUnRegister; it sets
 * whether showing is wanted and, on hide, tweens the button out and sets hideIfNotReady again, so a
 * later show polls and tweens it back in. A click counts an analytics event
 * for the Map or Cover scene and then requests the app shelf.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Publishing;

namespace TabTale.Zenmenia
{
	public class GameMoreAppsControllerView : GameView
	{
		[Inject]
		public ShowOrHideMoreAppsSignal moreAppsSignal{ get; set; }
		
		[Inject]
		public RequestAppShelfSignal requestAppShelfSignal{ get; set; }
		
		[Inject]
		public SoundManager soundManager{ get; set; }
		
		[Inject]
		public ILocationManager locationManager{ get; set; }
		
		[Inject]
		public NetworkCheck networkCheck{ get; set; }
		
		[Inject]
		public GameData gameData{ get; set; }
		
		/// <summary>
		/// Game time after which the next readiness poll may run. It starts at 0, so the first
		/// frame polls.
		/// </summary>
		private float checkTime;
		public Transform mTargetTransform;

		public Vector3 showPosVec = new Vector3(-61, 50, 0);
		public Vector3 hidePosVec = new Vector3(-61, -110, 0);
		public bool hideIfNotReady = true;
		
		protected override void Start ()
		{
			base.Start ();
			if(this.mTargetTransform == null)
			{
				this.mTargetTransform = this.transform;
			}
			this.mTargetTransform.localPosition = hidePosVec;
		}
		
		public void OnClick()
		{
			string tStr = string.Empty;
			if(gameData.CurSceneID == GameSceneID.Map)
			{
				tStr = "Map";
			}
			else if(gameData.CurSceneID == GameSceneID.CoverPage)
			{
				tStr = "Cover";
			}
			
			// Other scenes leave the label empty and skip the count, but the shelf request below
			// is still sent.
			if(!string.IsNullOrEmpty(tStr))
				CCFlurry.Count(tStr, "Clicks", "More_Apps");
			
			requestAppShelfSignal.Dispatch();
		}
		
		protected override void OnRegister ()
		{
			base.OnRegister ();
			moreAppsSignal.AddListener(OnMoreAppsButtonShowOrHide);
		}
		
		protected override void OnUnRegister ()
		{
			moreAppsSignal.RemoveListener(OnMoreAppsButtonShowOrHide);
			base.OnUnRegister ();
		}
		
		private bool mIsNeedShow = true;
		
		void Update()
		{
			if(mIsNeedShow && hideIfNotReady && checkTime< Time.time)
			{
				// For example, a poll at 3.2 s sets 4.2 s, so polls run at most once a second.
				checkTime = Time.time+1;
				hideIfNotReady = !locationManager.IsReady(ApplicationLocation.MoreApps);
				if(!hideIfNotReady)
				{
					LeanTween.moveLocal(this.mTargetTransform.gameObject, showPosVec, 0.5f).setEase(LeanTweenType.easeOutElastic);
				}
			}
		}
		
		void OnMoreAppsButtonShowOrHide(bool pIsShow)
		{
			if (pIsShow)
			{
				mIsNeedShow = true;
			}
			else
			{
				mIsNeedShow = false;
				hideIfNotReady = true;
				LeanTween.moveLocal(this.mTargetTransform.gameObject, hidePosVec, 0.5f).setEase(LeanTweenType.easeInBack);
			}
		}
	}
}

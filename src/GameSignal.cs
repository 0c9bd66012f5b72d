/*
 * Relays scene-wide events through a static Instance assigned in Awake. It forwards progress-bar
 * star amounts to ProcessBarAddSignal. While its listeners are registered, it turns every
 * rewarded-ad readiness change into an RV-button refresh dispatch.
 */
using UnityEngine;
using strange.extensions.signal.impl;

using TabTale;
using TabTale.Zenmenia;
using TabTale.Plugins.Ads;

	public class GameSignal : GameView
	{	
		private static GameSignal _this;
		
		public static GameSignal Instance
		{
			get{
				return _this;
			}
		}
		protected override void Awake ()
		{
			base.Awake();
			_this = this;
		}
		
		#region Init View
		protected override void AddListeners()
		{
			base.AddListeners ();

			rewardedAdReadySignal.AddListener( RvReadyEvent );
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners ();

			rewardedAdReadySignal.RemoveListener( RvReadyEvent );
		}

		#endregion
		
		#region ProcessBar
		[Inject]
		public ProcessBarAddSignal m_ProcessBarAddSignal {
			get;
			set;
		}
		
		/// <summary>
		/// The star amount is passed through unchanged to whoever listens on the injected signal.
		/// </summary>
		public void ProcessBarAdd( int star )
		{
			m_ProcessBarAddSignal.Dispatch( star );
		}
		#endregion
		
		#region RV

		[Inject]
		public RewardedAdReadySignal rewardedAdReadySignal {
			get;
			set;
		}
		
		[Inject]
		public UpdateRvButtonSignal refreshRvSignal {
			get;
			set;
		}
		
		/// <summary>
		/// Dispatches whether isReady is true or false. Listeners carry no flag and must query
		/// readiness themselves.
		/// </summary>
		void RvReadyEvent( bool isReady)
		{
			refreshRvSignal.Dispatch();
		}
		#endregion
	}

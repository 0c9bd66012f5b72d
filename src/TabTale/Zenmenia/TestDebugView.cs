/*
 * Debug view that receives the main controller and sound manager by injection and writes
 * scene-load callbacks to the warning log.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;
using Boomlagoon.JSON;

namespace TabTale.Zenmenia
{
	public class TestDebugView : GameView
	{
		#region AddressableAssetsHandler
		[Inject]
		public GameMainController gameMainController{get; set;}
		
		[Inject]
		public SoundManager soundManager{get; set;}
		
		protected override void OnRegister()
		{
			base.OnRegister();
		}

		#endregion
		
		public void OnClick(BaseEventData pPara)
		{
		}
		
		/// <summary>
		/// The output has the form "location === status", with both values turned into text by
		/// string concatenation.
		/// </summary>
		private void OnSceneLoadFinished(ApplicationLocation pLocation, object pStatus)
		{
			Debug.LogWarning(pLocation + " === "+pStatus);
			
		}
	}
}

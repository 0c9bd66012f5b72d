/*
 * Decides when to offer a rating prompt using satisfaction points, a cooldown in minutes and a
 * never-show flag, all kept in the injected RateUsStateModel. Init must run after injection,
 * because it reads the threshold and the cooldown from config, and both default to 0. Each
 * satisfaction call first clears the points if the bundle version has grown, then adds points,
 * then checks the prompt without clearing them. ShouldShowRateUs clears the points whenever it
 * answers yes. DialogResultEvent opens the store page and can set the never-show flag.
 */
using System;

namespace TabTale
{
	public class RateUsService: IRateUsService
	{
		int satisfactionPointsThreshold;
		int coolDown;

		[System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "_DisplayRateUsModal")]
		static extern void _DisplayRateUsModal(string applicationId);

		bool serviceActive = true;

		public RateUsService ()
		{
		}
		
		#region State
		[Inject]
		public RateUsStateModel rateUsStateModel{ get; set; }
		#endregion
		
		#region External services
		[Inject]
		public IAppInfo appInfoService{ get; set; }
		#endregion
		#region Services
		[Inject]
		public GeneralParameterConfigModel generalParametersConfigModel{ get; set; }

		[PostConstruct]
		public void Init ()
		{
			satisfactionPointsThreshold = generalParametersConfigModel.GetInt ("RateUsSatisfactionPointsThreshold", 0);
			coolDown = generalParametersConfigModel.GetInt ("RateUsCoolDown", 0);
		}

		public bool SmallSatisfactionPointReached ()
		{
			CheckLastAppVersionUpdatedByService ();
			AddSatisfactionPoint (1);
			
			return ShouldShow (false);
		}

		public bool LargeSatisfactionPointReached ()
		{
			CheckLastAppVersionUpdatedByService ();
			// Adding the whole threshold meets the points condition on its own, as long as the
			// points were zero or more. Only the active flag, never-show and the cooldown can then
			// hold the prompt back.
			AddSatisfactionPoint (satisfactionPointsThreshold);

			return ShouldShow (false);
		}


		void CheckLastAppVersionUpdatedByService ()
		{
			string appVersion = appInfoService.BundleVersion;
			
			// Versions are compared part by part, so "1.10" is newer than "1.9".
			Version currentVersion = new Version (appVersion);
			
			Version lastUpdateVersion;
			string lastUpdateVersionString = rateUsStateModel.LastUpdateVersion;
			
			bool parsedSuccessfuly = Version.TryParse (lastUpdateVersionString, out lastUpdateVersion);
			// When parsing fails, lastUpdateVersion is null, which every current version is newer
			// than, so the reset below follows.
			if (!parsedSuccessfuly) {
				UnityEngine.Debug.LogWarning ("[RateUsService] Warning - Could not parse last version updated by rate us service");
			}
			
			// On a newer version the points restart from zero before this call adds its own
			// points.
			if (currentVersion > lastUpdateVersion) {
				rateUsStateModel.LastUpdateVersion = appVersion;
				rateUsStateModel.SatisfactionPoints = 0;
			}
		}
			
			
		public bool NeverShow {
			get {
				return rateUsStateModel.NeverShow;
			}
		}
		
		public bool ShouldShowRateUs ()
		{
			return ShouldShow (true);
		}

		public void SetActive (bool active)
		{
			serviceActive = active;
		}

		public void DialogResultEvent (RateUsDialogResult result, bool neverShow)
		{
			switch (result) {
			case RateUsDialogResult.RateUsDialogResult_RateUS:
				UnityEngine.Debug.Log ("[RateUsService] OPENING STORE FOR RATING!!");

				// Opens the store listing for the application id through the market scheme.
				UnityEngine.Application.OpenURL ("market://details?id=" + appInfoService.ApplicationId);

				break;
			}
			// The flag is kept whatever the result, and once it is set ShouldShow always returns
			// false.
			if (neverShow) {
				rateUsStateModel.NeverShow = true;
			}
		}
		
		bool ShouldShow (bool resetPoints = true)
		{
			DateTime currentTime = DateTime.Now;	

			bool show = true;
			// Any one condition blocks the prompt. For example, with coolDown 60 and LastDisplayed
			// 30 minutes ago, the cooldown check alone makes show false.
			if (serviceActive == false || rateUsStateModel.NeverShow || currentTime.Subtract (rateUsStateModel.LastDisplayed).TotalMinutes < coolDown || rateUsStateModel.SatisfactionPoints < satisfactionPointsThreshold) {
				show = false;
			}

			// Points are cleared only when the prompt is allowed and resetPoints is true, which
			// happens only through ShouldShowRateUs.
			if (show && resetPoints) {
				rateUsStateModel.SatisfactionPoints = 0;
			}

			return show;
		}
		
		void AddSatisfactionPoint (int points)
		{
			rateUsStateModel.SatisfactionPoints += points;
		}
		
		#endregion
	}
}

/*
 * Runs the base click handling, then reads the injected game data's scene ID to count a click for
 * the map or cover scene, and opens the privacy policy page in a way chosen by platform.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameForParentButtonView : CCButton
	{
		public GameForParentButtonView ()
		{
		}

		[Inject]
		public GameData gameData
		{
			get;
			set;
		}

		protected override void OnButtonClick ()
		{
			base.OnButtonClick ();
			Execute ();
		}

		private void Execute ()
		{
			var url = "http://kidsgames.example/PrivacyPolicy.html";

			string fManagerName = string.Empty;

			if(gameData.CurSceneID == GameSceneID.Map)
				fManagerName = "Map";
			else if(gameData.CurSceneID == GameSceneID.CoverPage)
				fManagerName = "Cover";

			// Any other scene leaves the name empty, so no event is counted there.
			if(!string.IsNullOrEmpty(fManagerName))
				CCFlurry.Count(fManagerName, "Clicks", "For_Parents");


			if(Application.platform == RuntimePlatform.Android)	//Android
			{
				EtceteraAndroid.showWebView(url); 
			}
			else
			{
				Application.OpenURL(url);
			}
		}
	}
}

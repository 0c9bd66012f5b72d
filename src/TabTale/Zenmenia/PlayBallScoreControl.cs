/*
 * Shows score popups: for each ShowBallScoreSignal it instantiates ScorePrefabs under this view at
 * the given position, raised 10 local units, with the grade's sprite.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class PlayBallScoreControl : GameView
	{
		[Inject]
		public ShowBallScoreSignal mShowBallScoreSignal { get; set; }

		public GameObject ScorePrefabs;
		public Sprite[] ScoreSprites;

		protected override void OnRegister()
		{
			base.OnRegister();
			mShowBallScoreSignal.AddListener(ShowScore);
		}

		protected override void OnUnRegister()
		{
			mShowBallScoreSignal.RemoveListener(ShowScore);
			base.OnUnRegister();
		}

		public void ShowScore(ScoreType scoretype,Vector3 ScreenPos)
		{
			GameObject scoreobject = GameObject.Instantiate(ScorePrefabs);
			scoreobject.transform.parent = this.transform;
			scoreobject.transform.position = ScreenPos;
			scoreobject.transform.localScale = Vector3.one;
            Vector3 Pos = scoreobject.transform.localPosition;
            Pos.y += 10;
            scoreobject.transform.localPosition = Pos;
            scoreobject.SetActive(true);
			var image = scoreobject.GetComponentInChildren<Image>();
			// ScoreSprites is indexed by the ScoreType integer, so its order must follow the enum
			// and cover every grade dispatched.
			image.sprite = ScoreSprites [(int)scoretype];
			image.SetNativeSize();
		}
	}
}

/*
 * Plays a gift delivery on the map. When GiftCarStartSignal arrives, the view sets the gift sprite
 * for the scene. The car then drives from the left edge to the stop point of the current
 * character's home, and the gift arcs over the top point into the home while shrinking. Last, the
 * car leaves to the right and GiftCarEndSignal is dispatched with the character id. Touch input is
 * off for the whole run, and the A key also starts the run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class MapGiftCarView : GameView
	{
		[SerializeField]
		private Transform m_Car;

		[SerializeField]
		private Transform m_Gift;

		/// <summary>
		/// Indexed by character id minus one, so id 1 uses homes[0].
		/// </summary>
		[SerializeField]
		private List<Transform> homes;

		private RectTransform m_Transform;

		[SerializeField]
		private float m_MoveSpeed = 10f;

		[SerializeField]
		private float m_MiddlePosOffet = 10f;

		private float left;
		private float right;

		[Inject]
		public GameMainController m_MainCtrl{ get; set; }

		[Inject]
		public GiftCarStartSignal mGiftCarStartSignal{ get; set;}

		[Inject]
		public GiftCarEndSignal mGiftCarEndSignal{ get; set;}

		[Inject]
		public GameData m_GameData{ get; set; }

		protected override void Awake ()
		{
			base.Awake ();

			m_Transform = GetComponent<RectTransform> ();

			// The two lanes are the RectTransform offsets moved 150 units inward.
			left = m_Transform.offsetMax.x - 150f;
			right = m_Transform.offsetMin.x + 150f;

			CCPosition.SetLocal_X (m_Car, left);
		}

		protected override void Start ()
		{
			base.Start ();
		}

		protected override void AddListeners ()
		{
			mGiftCarStartSignal.AddListener (MoveCarSignal);
			base.AddListeners ();
		}

		protected override void RemoveListeners ()
		{
			mGiftCarStartSignal.RemoveListener (MoveCarSignal);
			base.RemoveListeners ();
		}

		void Update ()
		{
			if (CCInput.GetKeyDown (KeyCode.A)) {
				StartCoroutine (MoveCar ());
			}
		}

		private Vector3 GetMiddlePos ()
		{
			int index = (int)GameData.CurCharaterID - 1;
			return homes [index].GetComponentInChildren<MapCharacterView> ().m_StopPos.position;
		}

		private Vector3 GetEndPos ()
		{
			int index = (int)GameData.CurCharaterID - 1;
			return homes [index].position;
		}

		private Vector3 GetTopPos ()
		{
			int index = (int)GameData.CurCharaterID - 1;
			return homes [index].GetComponentInChildren<MapCharacterView> ().m_TopPos.position;
		}

		private float GetMoveTime (float x, float y)
		{
			// Time is distance over speed: 500 units at the default speed of 10 takes 50 seconds.
			return Mathf.Abs (x - y) / m_MoveSpeed;
		}


		private void MoveCarSignal (GameSceneID pID)
		{
			Image giftImage = m_Gift.GetComponent<Image> ();
			giftImage.sprite = HomeData.CreateGiftSprite (pID);
			giftImage.SetNativeSize ();
			StartCoroutine (MoveCar ());
		}

		private IEnumerator MoveCar ()
		{
			m_MainCtrl.SetTouchEnable (false);
			// Resets the car to the left lane, so every run starts from the same place.
			CCPosition.SetLocal_X (m_Car, left);

			Vector3 MiddlePos = GetMiddlePos ();
			float time = GetMoveTime (m_Car.position.x, MiddlePos.x); 
			LeanTween.moveX (m_Car.gameObject, MiddlePos.x, time);
			yield return new WaitForSeconds (time); 

			// Waits for the whole gift flight before the car leaves.
			yield return StartCoroutine (MoveGift());

			// The exit leg uses a fixed 533 units per second on local x instead of m_MoveSpeed.
			time = Mathf.Abs (m_Car.localPosition.x - right) / 533f;
			LeanTween.moveLocalX (m_Car.gameObject, right, time);
			yield return new WaitForSeconds (time); 

			m_MainCtrl.SetTouchEnable (true);
			mGiftCarEndSignal.Dispatch (GameData.CurCharaterID);
		}

		private IEnumerator MoveGift ()
		{
			// Resets the gift's position and scale, because the last run left it shrunk to zero at
			// the home.
			m_Gift.localPosition = Vector3.zero;
			m_Gift.localScale = Vector3.one;
			m_Gift.gameObject.SetActive (true);	
			Vector3 MiddlePos = GetMiddlePos ();
			// The start and end are each given twice because LeanTween splines use the outer
			// points as control points.
			Vector3[] tv3Arr = { m_Gift.position, m_Gift.position, GetTopPos (), GetEndPos (), GetEndPos () };
			LeanTween.moveSpline (m_Gift.gameObject, tv3Arr, 2.0f).setEase (LeanTweenType.easeInQuad);
			LeanTween.scale (m_Gift.gameObject, Vector3.zero, 2.0f).setEase (LeanTweenType.easeInQuad);
			yield return new WaitForSeconds (2.0f);

			m_Gift.gameObject.SetActive (false);
		}
	}
}

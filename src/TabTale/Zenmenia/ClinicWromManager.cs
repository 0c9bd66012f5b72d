/*
 * Animates one clickable worm. It appears at a random spot, cycles its sprite frames and wanders
 * between random positions until clicked. The first click stops it, shows the death sprite and a
 * particle, reports its ID through onClick and fades it out. A worm whose ID is already in the
 * finished list deactivates itself in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace TabTale.Zenmenia
{
	[RequireComponent (typeof(Image))]
	public class ClinicWromManager : MonoBehaviour,IPointerClickHandler
	{
		[SerializeField]
		Sprite[] m_WromSpriteArr;
		[SerializeField]
		Sprite m_DieSprite;

		[SerializeField]
		GameItemChildID m_ClinicWormID;

		[SerializeField]
		float m_SpritePlaySpeed = 8;
		[SerializeField]
		float m_MoveTime=2;
		[SerializeField]
		float m_MoveRadius=200;

		ParticleSystem m_particle;
        Image wromImage;

		bool mIsKilled;

		public System.Action<GameItemChildID> onClick=(GameItemChildID GameItemChildID)=>{};





		void Awake ()
		{
			if (GameData.Instance.m_ClinicWormFinishedChildItem.Contains (m_ClinicWormID)) {
				gameObject.SetActive (false);
			}
			wromImage=transform.GetComponent<Image>();
			if (m_WromSpriteArr.Length >0) {
				wromImage.sprite=m_WromSpriteArr[0];
				wromImage.SetNativeSize();
			}
			// A speed of 0 becomes 1, since PlaySprite waits 1 / m_SpritePlaySpeed seconds between
			// frames.
			m_SpritePlaySpeed=m_SpritePlaySpeed==0?1:m_SpritePlaySpeed;

			// x falls between -210 and 210 and y between -150 and 150; PlayMove picks targets in
			// the same area.
			transform.localPosition = new Vector3 (Random.value * 420 - 210, Random.value * 300 - 150, 0);

		}

		void Start ()
		{
			if (m_WromSpriteArr.Length > 0) {
				// Started by name so WormDesrory can stop it with StopCoroutine by the same name.
				StartCoroutine ("PlaySprite");
				StartCoroutine (PlayMove ());
			}
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			// The flag makes a worm count only once, and it also ends both animation loops.
			if (mIsKilled) {
				return;
			}
			mIsKilled=true;
			CCAction.Stop(gameObject);
			StartCoroutine (WormDesrory ());


		}


		IEnumerator PlaySprite ()
		{
			// Starts at index 1 because Awake already shows frame 0, then wraps; with three frames
			// the order is 1, 2, 0, 1.
			int tIndex = 1;

			while (!mIsKilled) {
				yield return new WaitForSeconds (1 / m_SpritePlaySpeed);
				wromImage.sprite = m_WromSpriteArr [tIndex];
				tIndex++;
				tIndex = tIndex >= m_WromSpriteArr.Length ? 0 : tIndex;
			}
		}

		public IEnumerator PlayMove()
		{
			while (!mIsKilled) {
				
				// The duration is 0.5 to 1.5 times m_MoveTime, so 1 to 3 seconds with the default
				// of 2. The wait matches the tween so moves chain without overlap.
				float tTime=(Random.value+0.5f)*m_MoveTime;

				CCAction.MoveLocal(gameObject,new Vector3 (Random.value * 420 - 210, Random.value * 300 - 150, 0),tTime,LeanTweenType.linear);

				yield return new WaitForSeconds(tTime);

			}
		}



		IEnumerator WormDesrory ()
		{
			// The integer overload excludes 4, so one of three sounds is picked.
			int tRan = Random.Range (1,4);
			if (tRan == 1) {
				CCSound.Play ("5.14");
			} else if (tRan == 2) {
				CCSound.Play ("5.15");
			} else {
				CCSound.Play ("5.16");
			}
			StopCoroutine ("PlaySprite");
			yield return new WaitForEndOfFrame();
			wromImage.sprite = m_DieSprite;
			wromImage.SetNativeSize();
			m_particle = CCLoad.Load<ParticleSystem> ("Particleworm", transform);
			m_particle.Play ();
			onClick (m_ClinicWormID);
			StartCoroutine (FadeOut ());



		}

		IEnumerator FadeOut ()
		{
			yield return new WaitForSeconds (0.5f);
			LeanTween.color (transform.GetComponent<RectTransform> (), new Color (1, 1, 1, 0), 0.5f);
		}
	}
}

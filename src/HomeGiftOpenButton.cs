/*
 * Turns a gift into a button that opens after several taps. Each tap shows the next sprite, turns
 * on the matching particle system, plays the gift effect and a sound. The last tap counts the gift
 * in the record and calls onOpenFinish once. StartPlay disables the component for half a second,
 * then shows a first-time touch hint that repeats five seconds after each tap.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;

public class HomeGiftOpenButton : CCButton
{
	[SerializeField]
	private Sprite	[] m_Sprites;
	[SerializeField]
	private Image	m_image;

	/// <summary>
	/// Starts at 0, so the first tap shows m_Sprites[1].
	/// </summary>
	private int		m_TouchIndex;

	private	Coroutine m_OpenCoroutine;
	private bool isOpened;

	public Action 	onOpenFinish = () => { };

	private HomeGiftEffect m_giftEffect;

	[SerializeField]
	private ParticleSystem[] m_ParticleArray;

	private Coroutine 		m_GuideCoroutine;
	private bool 			m_GuideEnable;
	private CCGuideManager	m_guide;

	[Inject]
	public GameRecordStateModel record { get; set; }

	override protected void Start()
	{
		base.Start();

		m_giftEffect = GetComponentInParent<HomeGiftEffect>();
	}

	public void StartPlay()
	{
		m_OpenCoroutine = StartCoroutine( DelayEnable());
	}

	protected override void OnButtonClick()
	{
		base.OnButtonClick();

		if(isOpened)
			return;

		// Hides the hint and cancels any pending repeat before handling the tap.
		if(m_guide != null)
		{
			m_guide.Hide();
			if(m_GuideCoroutine != null)
				StopCoroutine( m_GuideCoroutine );
		}

		m_giftEffect.PlayGiftClick();

		m_TouchIndex++;

		if(m_TouchIndex < m_Sprites.Length)
		{
			m_image.sprite = m_Sprites[m_TouchIndex];

			// m_ParticleArray needs at least as many entries as m_Sprites.
			m_ParticleArray[m_TouchIndex].gameObject.SetActive(true);

			if(m_GuideEnable)
				m_GuideCoroutine = StartCoroutine( DelayGuide() );

			if(m_TouchIndex == 1)
				CCSound.Play(GameAudioType.Home_Gift_Click_1);
			else if(m_TouchIndex == 2)
				CCSound.Play(GameAudioType.Home_Gift_Click_2);
		}

		// With 3 sprites, taps one and two show sprites 1 and 2, and tap three opens the gift.
		if(!isOpened && m_TouchIndex >= m_Sprites.Length)
		{
			record.HomeGiftOpened++;
			onOpenFinish();
			isOpened = true;
		}
	}

	private IEnumerator DelayEnable()
	{
		enabled = false;
		yield return new WaitForSeconds(0.5f);
		enabled = true;

		bool guided = record.GetBool("Home_Gift_Guide");
		if(!guided)
		{
			m_GuideEnable = true;
			m_guide = CCGuideManager.Create(transform);
			m_guide.ShowTouch(m_image.transform.position);
			// The flag is saved as soon as the hint appears, so only a player's first session gets
			// the hint.
			record.SetData("Home_Gift_Guide", true);
		}
	}

	private IEnumerator DelayGuide()
	{
		yield return new WaitForSeconds(5f);
		m_guide.ShowTouch(m_image.transform.position);
	}
}

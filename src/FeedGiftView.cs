/*
 * Shows a gift popup in the feed scene that opens into a random food reward. After 0.8 s it
 * accepts clicks. A first click or a 5 s timer opens it; a second click or a further 5 s flies it
 * to the target item button, adds the food count to that item, and destroys the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;


public class FeedGiftView : GameView
{

	[SerializeField] Sprite[] FoodSprite;
	[SerializeField] GameObject[] targetGameObject;
	[SerializeField] Image giftImage;
	[SerializeField] Text giftCount;
	[SerializeField] GameObject parObj;
	[SerializeField] GameObject grayBg;

	public bool isEnable = false;

	bool isOpenGift = false;
	bool isCanClick = false;

	int foodCount;
	int foodIndex;

	[Inject] public UpdateRvButtonSignal refreshRvSignal {get;set;}

	void Start ()
	{
		CCButton[] tButtonList = GetComponentsInChildren<CCButton>();
		foreach (var button in tButtonList)
			button.onClick += OnButtonClick;

		grayBg.GetComponent<CCButton>().onClick += OnButtonClick;
		grayBg.SetActive(true);
		StartCoroutine("SetAddFood");
	}

	protected virtual void OnButtonClick (CCButton button)
	{
		if(!isCanClick)
			return;

		GameButtonID id = button.ButtonID;
		switch (id)
		{
		case GameButtonID.Feed_OpenGift:
			DestoyGameObject();
			break;
		}
	}


	IEnumerator SetAddFood ()
	{
		yield return new WaitForSeconds(0.8f);
		isEnable = true;
		isCanClick = true;

		yield return new WaitForSeconds(5);
		OpenGift();

		yield return new WaitForSeconds(5);
		DestoyGameObject();
	}

	/// <summary>
	/// Two-stage action: the first call only opens the gift, and later calls start the flight.
	/// </summary>
	public void DestoyGameObject ()
	{
		if (!isOpenGift)
		{
			OpenGift();
		}
		else
		{
			StartCoroutine("FlyToTarget");
		}
	}
	
	
	public void OpenGift ()
	{
		if (isOpenGift)
		{
			return ;
		}

		CCSound.Play(GameAudioType.Button_Complete);
		isOpenGift = true;
		// Integer Range excludes its upper bound, so the reward is 1 to 3 of food 0 to 4.
		// FoodSprite and targetGameObject therefore need at least five entries each, indexed the
		// same way.
		foodCount = UnityEngine.Random.Range(1, 4);
		foodIndex = UnityEngine.Random.Range(0, 5);

		giftCount.text = "+" + foodCount.ToString();
		giftCount.gameObject.SetActive(true);
		giftImage.sprite = FoodSprite[foodIndex];
		giftImage.transform.localScale = Vector3.one * 1.5f;

		if (parObj != null)
			parObj.SetActive(true);
	}
	
	
	IEnumerator FlyToTarget ()
	{
		if (!enabled)
		{
			yield break;
		}

		isCanClick = false;
		LeanTween.move(gameObject, targetGameObject[foodIndex].transform.position, 0.8f);
		LeanTween.scale(gameObject, Vector3.zero, 0.8f);

		yield return new WaitForSeconds(0.8f);
		string itemId = targetGameObject[foodIndex].GetComponent<FeedItemDragBase>().ItemID.ToString();
		GameData.Instance.AddItemCount(itemId, foodCount);

		refreshRvSignal.Dispatch ();

		GameJumpScore.Create(foodCount, targetGameObject[foodIndex].transform);

		yield return new WaitForEndOfFrame();

		// The count still includes this object, so a length of 1 means this is the last gift and
		// the shared grey background can be hidden.
		if (transform.parent.GetComponentsInChildren<FeedGiftView>().Length == 1)
		{
			grayBg.SetActive(false);
		}

		Destroy(gameObject);
	}


	/// <summary>
	/// Opens the gift and, after 0.3 s, flies it without waiting for clicks or the timer.
	/// </summary>
	public IEnumerator OpenAndFly ()
	{
		OpenGift ();
		yield return new WaitForSeconds(0.3f);
		StartCoroutine("FlyToTarget");
	}
}

/*
 * Runs the pet photo contest screen from the opening prompt to the final popup. InitUI must run
 * first, because it fills a pool of thirty picture names and starts loading the player's photo
 * from GameData.CoverShoot_Path. ShowStartNpcWordPanel shows the host's prompt and ShowVotePanel
 * slides in two random pictures. Each vote goes through voteforPanel and then ChangeVotePanel,
 * which either swaps in new pictures or, when needSwitchPrize is true, chains the hide, countdown
 * and podium coroutines. The podium ranks the player's photo, keeps or deletes the file, and ends
 * in a win or fail popup. Touch is turned off while panels move and turned back on after each
 * animation.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine.UI;

public class ContestUiControl : GameView 
{
    /// <summary>
    /// Pool of picture names "001" to "030". getRandomIcon removes each name it hands out, so no
    /// picture repeats within one contest.
    /// </summary>
    List<string> iconNameArry;


    [SerializeField]
    GameObject ReadyPanel;
    [SerializeField]
    GameObject VotePanel;
    [SerializeField]
    GameObject ResultPanel;

    [SerializeField]
    ContestImagePanel voteLeftPanel;
    [SerializeField]
    ContestImagePanel voteRightPanel;
    [SerializeField]
    ContestImagePanel voteMyPanel;

    [SerializeField]
    GameObject progressBar;
    [SerializeField]
    GameObject contestTitle;
    [SerializeField]
    GameObject mVsIcon;

    /// <summary>
    /// Podium stages. When the player wins, showPrizePanelAnim puts the player's photo on index 1
    /// and deals the other panels onto the remaining stages at random.
    /// </summary>
    [SerializeField]
    GameObject[] mStages;



    [SerializeField]
    GameObject mNpcIcon;
    [SerializeField]
    GameObject TextPanel;
    [SerializeField]
    Text mNpcWord;
    [SerializeField]
    GameObject sureBtn;


    [SerializeField]
    Image countDownImage;

    [SerializeField]
    GameObject switchPrizeBtn;

    [SerializeField]
    GameObject winerLight;

    [SerializeField]
    RectTransform takephotoEffect;

    [SerializeField]
    Sprite[] CountDownImageList;

    
    /// <summary>
    /// Full path of the player's photo file, read once by InitUI and used both for loading the
    /// picture and for the save-or-delete step.
    /// </summary>
    string myImageUrl;
    /// <summary>
    /// Set by showPrizePanelAnim from GameData.Instance.IsMyBooGertAward and read later by
    /// WinerAnimCallback, SaveOrDelectRecordImage and OnPrizeOver.
    /// </summary>
    bool isBooWin;

    /// <summary>
    /// Rank holders filled in showPrizePanelAnim. Each rank's score tween and callback act on
    /// whichever stage that panel's parent became.
    /// </summary>
    ContestImagePanel FirstRankPanel; 
    ContestImagePanel SecondRankPanel;
    ContestImagePanel FinalRankRanel;

    /// <summary>
    /// The three panels still to be dealt onto stages. showPrizePanelAnim removes the player's
    /// panel from this list when the player wins, so the list stays shorter afterwards.
    /// </summary>
    List<ContestImagePanel> mContestPicList;
    bool needSaveImage;

    [Inject]
    public GameMainController gameMainController { get; set; }
    [Inject]
    public GameMainController mainController { get; set; }
    [Inject]
    public StagramStateModel m_StagramStateModel { get; set; }

    /// <summary>
    /// A winning photo, or one flagged by needSaveImage, is added to the album model under its file
    /// name only: "/a/b/pic.png" gives "pic.png", because the substring starts after the last
    /// slash. Otherwise the file is deleted if it exists. The shared path is cleared in both cases,
    /// so a later InitUI finds no photo.
    /// </summary>
    void SaveOrDelectRecordImage()
    {
        if (isBooWin || needSaveImage)
        {  //save image

            if (!String.IsNullOrEmpty(myImageUrl))
            {
                m_StagramStateModel.AddItem(myImageUrl.Substring(myImageUrl.LastIndexOf("/") + 1), true);
            }
        }
        else
        {     //delete image

            if (File.Exists(myImageUrl))
            {
                File.Delete(myImageUrl);
            }
        }

        GameData.CoverShoot_Path = string.Empty;
    }

    public void InitUI()
    {
        // Format D3 pads to three digits, so 7 becomes "007".
        iconNameArry = new List<string>();

        for (int i = 1; i < 31; i++)
        {
            iconNameArry.Add(string.Format(@"{0:D3}", i));
        }


        myImageUrl = GameData.CoverShoot_Path;

        mContestPicList = new List<ContestImagePanel>();
        mContestPicList.Add(voteLeftPanel);
        mContestPicList.Add(voteRightPanel);
        mContestPicList.Add(voteMyPanel);

        SetMyPanelImage();

        VotePanel.SetActive(false);
        mVsIcon.SetActive(false);
        ResultPanel.SetActive(false);

        switchPrizeBtn.SetActive(false);
        winerLight.SetActive(false);
    }

    /// <summary>
    /// Gives the panel its own Canvas with overrideSorting, so it draws by its own sorting order
    /// after being reparented, and blocks clicks on it. It then drops the panel inside its stage
    /// from y 1020 to 324. The value i staggers the drops by 0.1 s each, so with i = 2 the drop
    /// starts 0.2 s late.
    /// </summary>
    void setPrizeImageParent(GameObject parent, ContestImagePanel target, int i)
    {
        Canvas temp = target.gameObject.AddComponent<Canvas>();
        temp.overrideSorting = true;
        temp.sortingOrder = 0;
        target.SetCanClick(false);
        target.transform.SetParent(parent.transform);
        target.transform.localPosition = Vector3.zero;
        CCPosition.SetLocal_Y(target.transform, 1020);
        // The stage itself starts at y -160, and the podium tweens later raise it from there.
        CCPosition.SetLocal_Y(parent.transform, -160);
        LeanTween.moveLocalY(target.gameObject, 324, 0.5f).setDelay(0.1f * i);
    }

    void SetMyPanelImage()
    {
        // Returns without doing anything when there is no photo, so voteMyPanel keeps its current
        // texture.
        if (!File.Exists(myImageUrl)||string.IsNullOrEmpty(myImageUrl))
        {
            return;
        }
        StartCoroutine(LoadImage(myImageUrl));
    }

    IEnumerator LoadImage(string url)
    {
        string path = "file://" + url;
            WWW image = new WWW(path);
            yield return image;

            voteMyPanel.mMainTexture.texture = image.texture;
            image.Dispose();
    }

    /// <summary>
    /// LeanTween value callback. The float is truncated, so 24999.8 shows as 24999.
    /// </summary>
    void ChangeWinerScoreNum(float score)
    {
        SetVoteScoreNum(FirstRankPanel, (int)score);
    }

    /// <summary>
    /// Runs when the winner's count-up ends. The stage becomes rank 1, and the panel shows the
    /// special prize if the player won or the normal prize otherwise. A particle effect starts 0.4
    /// s later, and the light bar grows from zero width at the winner's x position.
    /// </summary>
    void WinerAnimCallback()
    {
        UpdateStageState(FirstRankPanel.gameObject, 1);

        if (!isBooWin)
        {
            FirstRankPanel.ShowPrize();
        }
        else
        {
            FirstRankPanel.ShowSpecialPrize();
        }

        StartCoroutine(addEffect(FirstRankPanel.gameObject.transform.parent.gameObject, 0.4f));

        float tempX = FirstRankPanel.transform.position.x;
        winerLight.SetActive(true);
        winerLight.transform.localScale = new Vector3(0, 1, 1);
        CCPosition.Set_X(winerLight.transform, tempX);
        LeanTween.scaleX(winerLight, 1, 0.5f);

        CCSound.Play("3.12");
    }

    /// <summary>
    /// Waits delytime seconds, then adds stageEffect as a child of target, 10 units up, and plays
    /// its particle system.
    /// </summary>
    IEnumerator addEffect(GameObject target,float delytime)
    {
        yield return new WaitForSeconds(delytime);

        GameObject tempObject = CCTool.AddChild(target, stageEffect);
        tempObject.transform.localPosition = Vector3.up * 10;
        tempObject.GetComponent<ParticleSystem>().Play();
    }

    void ChangeSecondScoreNum(float score)
    {
        SetVoteScoreNum(SecondRankPanel, (int)score);
    }

    void SecondAnimCallback()
    {

        UpdateStageState(SecondRankPanel.gameObject, 2);

        StartCoroutine(addEffect(SecondRankPanel.gameObject.transform.parent.gameObject, 0.4f));

        CCSound.Play("1.08");
    }

    void ChangeFinalScoreNum(float score)
    {
        SetVoteScoreNum(FinalRankRanel, (int)score);
    }

    void FinalAnimCallback()
    {

        UpdateStageState(FinalRankRanel.gameObject, 3);

        StartCoroutine(addEffect(FinalRankRanel.gameObject.transform.parent.gameObject, 0.4f));
        CCSound.Play("1.08");
    }

    /// <summary>
    /// The score label is a "score" child of the panel's parent stage, not of the panel itself. If
    /// that child is missing, nothing happens.
    /// </summary>
    void SetVoteScoreNum(ContestImagePanel imagePanel, int scoreNum)
    {
        Transform temptranform = imagePanel.gameObject.transform.parent.FindChild(@"score");
        if (temptranform == null)
        {
            return;
        }
        temptranform.gameObject.SetActive(true);
        temptranform.GetComponent<Text>().text = scoreNum.ToString();
    }

    /// <summary>
    /// Swaps the stage art and rank badge by rank: rank 2 loads "pillar_2" and "ico_rank_number_2"
    /// from Resources. The badge then shrinks from five times its size to normal in 0.4 s. The
    /// target's parent must carry an Image with a "Rank_num" child.
    /// </summary>
    void UpdateStageState(GameObject target,int rank)
    {
        Image mStagebg = target.transform.parent.GetComponent<Image>();
        Image mRankvalue = mStagebg.transform.FindChild(@"Rank_num").GetComponent<Image>();

        mRankvalue.gameObject.SetActive(true);

        string stage = @"pillar_" + rank;
        string rankname = @"ico_rank_number_" + rank;

        mStagebg.sprite = Resources.Load(stage, typeof(Sprite)) as Sprite;
        mRankvalue.sprite = Resources.Load(rankname, typeof(Sprite)) as Sprite;
        
        mRankvalue.transform.localScale = Vector3.one * 5;
        LeanTween.scale(mRankvalue.gameObject, Vector3.one, 0.4f);
    }

    #region NPC Word Panel
    public void ShowStartNpcWordPanel()
    {
        StartCoroutine(ShowStartNpcPanelAnim());
    }

    /// <summary>
    /// The host icon rises from y -142 to 112, then the speech panel opens vertically, then the
    /// confirm button pops in. Each step waits for the tween before it.
    /// </summary>
    IEnumerator ShowStartNpcPanelAnim()
    {
        ReadyPanel.SetActive(true);
        countDownImage.gameObject.SetActive(false);
        mNpcIcon.transform.localPosition = new Vector3(-323, -142, 0);
        TextPanel.transform.localScale = new Vector3(1, 0, 0);
        sureBtn.transform.localScale = Vector3.zero;

        mNpcWord.text = GameLocalization.Get("txt_contest_vote");

        LeanTween.moveLocalY(mNpcIcon, 112, 0.5f);
        yield return new WaitForSeconds(0.5f);
        LeanTween.scaleY(TextPanel, 1, 0.3f);
        yield return new WaitForSeconds(0.3f);
        LeanTween.scale(sureBtn, Vector3.one, 0.2f);
    }

    /// <summary>
    /// Lowers the host back to its start position and hides the ready panel once the slide ends.
    /// Callers yield on this coroutine, so the next panel never appears on top of it.
    /// </summary>
    IEnumerator hideReadyPanel()
    {
        countDownImage.gameObject.SetActive(false);
        LeanTween.moveLocalY(mNpcIcon, -142, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ReadyPanel.SetActive(false);
    }

    IEnumerator showPrizePanelAnim()
    {
        yield return StartCoroutine(hideReadyPanel());

        ResultPanel.SetActive(true);
        switchPrizeBtn.SetActive(false);

        voteMyPanel.gameObject.SetActive(true);
        // Stage indexes that are still free. A winning photo takes index 1 before the others are
        // dealt.
        List<int> array = new List<int>() { 0, 1, 2 };

        // Fresh pictures for the two opponents, drawn from the same pool as the vote rounds.
        changeVoteImage(voteLeftPanel);
        changeVoteImage(voteRightPanel);

        bool BooIsWin = GameData.Instance.IsMyBooGertAward;

        isBooWin = BooIsWin;
        GameObject tempObject;
        if (BooIsWin)
        {
            tempObject = mStages[1];

            setPrizeImageParent(tempObject, voteMyPanel, 0);

            mContestPicList.Remove(voteMyPanel);
            array.RemoveAt(1);
        }


        // Each remaining panel takes a random free stage. For example, with {0, 2} left and a roll
        // of 1, the panel goes to mStages[2] and only {0} remains.
        for(int i=0;i<mContestPicList.Count;i++)
        {
            int radomNum = UnityEngine.Random.Range(0, array.Count);
            tempObject = mStages[array[radomNum]];
            ContestImagePanel temppanel = mContestPicList[i];

            setPrizeImageParent(tempObject, temppanel, i);

            array.RemoveAt(radomNum);
        }
        yield return new WaitForSeconds(0.7f);

        // Ranks do not follow stage order. If the player wins, their photo is first, with left
        // second and right third. Otherwise left is first and a coin flip puts the player second
        // or third.
        if (BooIsWin)
        {
            FirstRankPanel = voteMyPanel;
            SecondRankPanel = voteLeftPanel;
            FinalRankRanel = voteRightPanel;
        }
        else
        {
            FirstRankPanel = voteLeftPanel;
            int ranktemp = UnityEngine.Random.Range(0, 2);
            if (ranktemp == 0)
            {
                SecondRankPanel = voteMyPanel;
                FinalRankRanel = voteRightPanel;
            }
            else
            {
                SecondRankPanel = voteRightPanel;
                FinalRankRanel = voteMyPanel;
            }

        }

        // All scores sit around one middle value. With middle 25000 and rolls of 4000 and 3000,
        // first counts up to 29000, second to 25000 and third to 22000. Lower ranks have shorter
        // tweens, so third finishes at 1.5 s, second at 2 s and first at 2.5 s, and the callbacks
        // fire from the bottom rank up.
        int middleScore = UnityEngine.Random.Range(20000, 30000);
        LeanTween.moveLocalY(FirstRankPanel.transform.parent.gameObject, 80f, 2.5f);
        LeanTween.moveLocalY(SecondRankPanel.transform.parent.gameObject, 40f, 2f);
        LeanTween.moveLocalY(FinalRankRanel.transform.parent.gameObject, 10f, 1.5f);
        CCSound.Play("3.11");

        LeanTween.value(gameObject, ChangeWinerScoreNum, 0, middleScore + UnityEngine.Random.Range(1000, 10000), 2.5f).setOnComplete(WinerAnimCallback);
        LeanTween.value(gameObject, ChangeSecondScoreNum, 0, middleScore, 2f).setOnComplete(SecondAnimCallback);
        LeanTween.value(gameObject, ChangeFinalScoreNum, 0, middleScore - UnityEngine.Random.Range(1000, 10000), 1.5f).setOnComplete(FinalAnimCallback);

        // The photo is saved or deleted as soon as the ranking is known, while the count-up is
        // still running.
        SaveOrDelectRecordImage();

        // The 4 s wait covers the 2.5 s winner tween and its effects. A win adds 3 s for the
        // congratulation particles before the popup.
        yield return new WaitForSeconds(4);

        if(isBooWin)
        {
            CCSound.Play("3.13");

            GameObject tempEffect = CCTool.AddChild(topmidPanel, Resources.Load("CongratulationParticleParent") as GameObject);
            yield return new WaitForSeconds(3);
        }
        OnPrizeOver();
    }

    #endregion

    #region Show vote panel

    public void ShowVotePanel()
    {
        StartCoroutine(ShowVotePanelAnim());
    }



    /// <summary>
    /// The chosen side gets a random 40 to 59 and the other side gets the rest of 100. For example,
    /// 47 gives 53 to the other side, and since 47 is less, sound "3.14" plays instead of "3.13". A
    /// button other than left or right only plays the sound.
    /// </summary>
    public void voteforPanel(GameButtonID type)
    {
        int tempnum = UnityEngine.Random.Range(40,60);

        int otherPlayerVote = 100 - tempnum;

        if(tempnum>=otherPlayerVote)
        {
            CCSound.Play("3.13");
        }
        else
        {
            CCSound.Play("3.14");
        }

        if(type == GameButtonID.Contest_SelectLeft)
        {
            voteLeftPanel.controlScorePanel(true, tempnum);
            voteRightPanel.controlScorePanel(true, otherPlayerVote);
        }
        else if (type == GameButtonID.Contest_SelectRight)
        {
            voteRightPanel.controlScorePanel(true, tempnum);
            voteLeftPanel.controlScorePanel(true, otherPlayerVote);
        }
    }

    /// <summary>
    /// Without needSwitchPrize, the pictures swap and slot curSelectTime lights on the progress
    /// bar. With it, the vote panel leaves and the result sequence starts. In that case slot 5
    /// lights when curSelectTime is 5; otherwise slots curSelectTime + 1 through 5 light, so 3
    /// lights slots 4 and 5.
    /// </summary>
    public void ChangeVotePanel(bool needSwitchPrize,int curSelectTime)
    {
        if (!needSwitchPrize)
        {
            StartCoroutine(showChangeVoteAnim());

            ChangeProgressState(curSelectTime);
        }
        else
        {
            StartCoroutine(hideVotePanelAnim());

            if(curSelectTime == 5)
            {
                ChangeProgressState(curSelectTime);
            }
            else
            {
                for (int i = curSelectTime + 1; i <= 5; i++)
                {
                    ChangeProgressState(i);
                }
            }
        }

    }


    /// <summary>
    /// The panels start off screen at x ±850 and slide to ±200 while the title and progress bar
    /// move in, and then the VS mark appears. Touch stays off for about 1 s of motion.
    /// </summary>
    IEnumerator ShowVotePanelAnim()
    {
        yield return StartCoroutine(hideReadyPanel());

        switchPrizeBtn.SetActive(true);

        VotePanel.SetActive(true);

        contestTitle.SetActive(true);  


        gameMainController.SetTouchEnable(false);

        voteLeftPanel.transform.localPosition = new Vector3(-850, 40, 0);
        voteLeftPanel.gameObject.SetActive(true);

        voteRightPanel.transform.localPosition = new Vector3(850, 40, 0);
        voteRightPanel.gameObject.SetActive(true);
        contestTitle.transform.localPosition = new Vector3(0, 40, 0);
        contestTitle.SetActive(true);


        progressBar.transform.localPosition = new Vector3(0, -100, 0);
        progressBar.SetActive(true);

        changeVoteImage(voteLeftPanel);
        changeVoteImage(voteRightPanel);

        
        LeanTween.moveLocalX(voteLeftPanel.gameObject, -200, 0.5f);
        LeanTween.moveLocalX(voteRightPanel.gameObject, 200, 0.5f);

        LeanTween.moveLocalY(progressBar, 100, 0.5f);
        LeanTween.moveLocalY(contestTitle, -40, 0.5f);

        yield return new WaitForSeconds(0.5f);

        mVsIcon.SetActive(true);
        mVsIcon.transform.localScale = Vector3.one * 5;

        VsApperaAnim(0.4f);
        yield return new WaitForSeconds(0.5f);
        gameMainController.SetTouchEnable(true);
    }

    /// <summary>
    /// Sets both VS images to zero alpha, then scales mVsIcon from whatever size the caller set (5
    /// here) down to 1 over time. The images fade in over a third of that time, so 0.4 s gives
    /// about 0.13 s.
    /// </summary>
    void VsApperaAnim(float time)
    {
        Image lightImage = mVsIcon.transform.FindChild(@"light").GetComponent<Image>();
        Image vsImage = mVsIcon.transform.FindChild(@"vs_icon").GetComponent<Image>();

        Color tempColor = lightImage.color;
        tempColor.a = 0;
        lightImage.color = tempColor;

        tempColor = vsImage.color;
        tempColor.a = 0;
        vsImage.color = tempColor;

        LeanTween.scale(mVsIcon, Vector3.one, time);
        LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 1f, time / 3);
        LeanTween.alpha(vsImage.GetComponent<RectTransform>(), 1f, time / 3);

    }
    #endregion

    #region Change Vote Panel

    /// <summary>
    /// Leaves the vote result visible for 1 s and clears the score labels. It then slides both
    /// panels off, swaps their pictures while they are off screen, slides them back and replays the
    /// VS mark. Touch is off for the whole 2.6 s.
    /// </summary>
    IEnumerator showChangeVoteAnim()
    {
        gameMainController.SetTouchEnable(false);
        yield return new WaitForSeconds(1);
        mVsIcon.SetActive(false);

        voteLeftPanel.controlScorePanel(false, 0);
        voteRightPanel.controlScorePanel(false, 0);

        LeanTween.moveLocalX(voteLeftPanel.gameObject, -850, 0.5f);
        LeanTween.moveLocalX(voteRightPanel.gameObject, 850, 0.5f);

        yield return new WaitForSeconds(0.5f);

        changeVoteImage(voteLeftPanel);
        changeVoteImage(voteRightPanel);

        yield return new WaitForSeconds(0.1f);

        LeanTween.moveLocalX(voteLeftPanel.gameObject, -200, 0.5f);
        LeanTween.moveLocalX(voteRightPanel.gameObject, 200, 0.5f);

        yield return new WaitForSeconds(0.5f);

        mVsIcon.SetActive(true);
        mVsIcon.transform.localScale = Vector3.one * 5;

        VsApperaAnim(0.4f);
        yield return new WaitForSeconds(0.5f);
        gameMainController.SetTouchEnable(true);
    }

    /// <summary>
    /// Waits 2 s with touch off so the last vote result can be read. It then clears the panels and
    /// moves everything away before the countdown.
    /// </summary>
    IEnumerator hideVotePanelAnim()
    {
        gameMainController.SetTouchEnable(false);

        yield return new WaitForSeconds(2);

        mVsIcon.SetActive(false);

        voteLeftPanel.controlScorePanel(false, 0);
        voteRightPanel.controlScorePanel(false, 0);

        switchPrizeBtn.SetActive(false);
        LeanTween.moveLocalX(voteLeftPanel.gameObject, -850, 0.5f);
        LeanTween.moveLocalX(voteRightPanel.gameObject, 850, 0.5f);
        LeanTween.moveLocalY(contestTitle, 40, 0.5f);
        LeanTween.moveLocalY(progressBar, -100, 0.5f);
        yield return new WaitForSeconds(0.5f);
        gameMainController.SetTouchEnable(true);

        StartCoroutine(showWaitResuleAnim());
    }

    /// <summary>
    /// Reuses the host panel with the result text and no confirm button. Each CountDownImageList
    /// sprite then appears at 2.5 times size and shrinks to normal, 0.8 s apart, before the podium
    /// starts; three sprites take 2.4 s.
    /// </summary>
    IEnumerator showWaitResuleAnim()
    {
        ReadyPanel.SetActive(true);
        countDownImage.gameObject.SetActive(false);
        sureBtn.SetActive(false);
        mNpcIcon.transform.localPosition = new Vector3(-323, -142, 0);
        TextPanel.transform.localScale = new Vector3(1, 0, 0);

        mNpcWord.text = GameLocalization.Get("txt_contest_result");

        LeanTween.moveLocalY(mNpcIcon, 112, 0.5f);
        yield return new WaitForSeconds(0.5f);
        LeanTween.scaleY(TextPanel, 1, 0.3f);
        yield return new WaitForSeconds(0.3f);

        countDownImage.gameObject.SetActive(true);

        for (int i = 0; i < CountDownImageList.Length; i++)
        {
            countDownImage.sprite = CountDownImageList[i];
            countDownImage.SetNativeSize();
            countDownImage.transform.localScale = Vector3.one * 2.5f;
            CCSound.Play("3.01");
            LeanTween.scale(countDownImage.gameObject, Vector3.one, 0.3f);
            yield return new WaitForSeconds(0.8f);
        }

        StartCoroutine(showPrizePanelAnim());
    }

    /// <summary>
    /// Lights slot "Image_{index}/selectState" under the progress bar and plays a copy of
    /// clickEffect on it. An index with no such child is skipped.
    /// </summary>
    void ChangeProgressState(int index)
    {
        string tempSTr = string.Format(@"Image_{0}/selectState", index);

        Transform temp = progressBar.transform.FindChild(tempSTr);
        if (temp == null)
        {
            return;
        }
        Image _image = temp.GetComponent<Image>();

        _image.sprite = Resources.Load(@"ico_praise_focus", typeof(Sprite)) as Sprite;

        GameObject tempEffect = CCTool.AddChild(temp.gameObject, clickEffect.gameObject);
        tempEffect.GetComponent<ParticleSystem>().Play();
    }

    [SerializeField]
    ParticleSystem clickEffect;
    [SerializeField]
    GameObject stageEffect;
    [SerializeField]
    GameObject topmidPanel;

    #endregion

    /// <summary>
    /// A win gets the flash followed by the "Panel_mobile" popup. Otherwise "ContestFailTip" shows.
    /// Both popups are masked.
    /// </summary>
    void OnPrizeOver()
    {
        if (isBooWin)
        {
            StartCoroutine(ShowMobliePopup());
        }
        else
        {
            mainController.ShowPopup("ContestFailTip", IModalMaskType.Masked);
        }
    }

    /// <summary>
    /// Flashes takephotoEffect to 0.8 alpha and back over 0.2 s, plays a sound, and waits 0.5 s
    /// before showing the popup.
    /// </summary>
    IEnumerator ShowMobliePopup()
    {
        LeanTween.alpha(takephotoEffect, 0.8f, 0.1f);

        yield return new WaitForSeconds(0.1f);

        LeanTween.alpha(takephotoEffect, 0, 0.1f);

        CCSound.Play("1.04");
        yield return new WaitForSeconds(0.5f);

        mainController.ShowPopup(@"Panel_mobile", IModalMaskType.Masked);
    }



    /// <summary>
    /// Unloads the previous Resources texture before loading the next one. A panel without a
    /// RawImage is skipped.
    /// </summary>
    void changeVoteImage(ContestImagePanel votePanel)
    {
        RawImage tempImage = votePanel.mMainTexture;

        if (tempImage == null)
        {
            return ;
        }

        if (tempImage.texture != null)
        {
            Resources.UnloadAsset(tempImage.texture);
        }

        string targetIcon = getRandomIcon();

        tempImage.texture = Resources.Load(targetIcon, typeof(Texture)) as Texture;
    }

    /// <summary>
    /// Picks a random name, removes it from the pool and returns its Resources path under
    /// "Boo_icon/". An empty or unset pool returns an empty string.
    /// </summary>
    string getRandomIcon()
    {
        if (iconNameArry == null || iconNameArry.Count <= 0)
        {
            return string.Empty;
        }

        int index = UnityEngine.Random.Range(0, iconNameArry.Count);

        string tempName = iconNameArry[index];
        iconNameArry.RemoveAt(index);
        return @"Boo_icon/" + tempName;
    }

}

/*
 * Runs a timed catch mini-game in which a ball flies along curved paths between an animated
 * character and the player, who scores by tapping it on its way back. GameUpdate creates the ball,
 * counts down mGameTime and refreshes the ball's scale and coloured panel each frame. Meanwhile
 * the BallMove coroutine alternates two flights: one to the character, with MoveCharacter making
 * it run and jump to meet the ball, and one toward the player, watched by CheckBallMiss.
 * ProcessScenePress, wired to the injected press signal, grades a tap by the panel's depth, adds
 * score and restarts BallMove so the ball goes straight back. A one-time guide freezes time with a
 * touch hint the first time the ball comes close. OnGameEnd stops the coroutines, destroys the
 * ball and returns camera, head and character to their saved scene state.
 */
using System.Collections;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Carries a score grade and a UI-world position; PlayBallGameControl dispatches it for each
    /// graded tap or miss, and PlayBallScoreControl listens to show the matching popup.
    /// </summary>
    public class ShowBallScoreSignal : Signal<ScoreType, Vector3> { }

    public class PlayBallGameControl : HomeGameControl
    {
        /// <summary>
        /// Round length in seconds; also the divisor that turns the remaining time into the 0 to 1
        /// value for the time bar.
        /// </summary>
        private float MaxTimeCount = 30f;

        private enum TurnType
        {
            TurnLeft,
            TurnRight,
        }

        private string ballPerfabName = "park_ball";
        /// <summary>
        /// Depth threshold of 2.5: beyond it the panel is fully green and the guide triggers, and
        /// it is also the upper bound of the random return-flight time.
        /// </summary>
        private const float Min_Z = 2.5f;
        /// <summary>
        /// 0.3 units: how far short of its landing x the character stops before jumping, and how
        /// far each new landing x is pulled back toward the middle.
        /// </summary>
        private const float MaxJumpLength = 0.3f;

        [Inject]
        public DownEventSignal m_DownSingal { get; set; }

        [Inject]
        public ShowBallScoreSignal mShowBallScoreSignal { get; set; }

        [Inject]
        public GameMainController mainController { get; set; }

        private int SuccessCount;
        /// <summary>
        /// Camera local position saved in InitState and tweened back to in OnGameEnd.
        /// </summary>
        private Vector3 SceneCameraPos;
        private bool IsBallMoveToPlayer;
        private bool SuccessCatchBall;
        private CCGuideManager mGuide;
        private bool EnableGuide;
        private bool InGuide;

        private Vector3 GameCameraPos = new Vector3(0, 1.05f, 3.81f);
        private GameObject TargetHead;
        private Vector3 HeadScenePos;
        private Vector3 HeadSceneAngles;
        private Vector3 BallStartPosion = new Vector3(-0.2f, 0.3f, 4.2f);
        private Vector3 BallEndPosion = new Vector3(-0.2f, 0.7f, 0.3f);
        /// <summary>
        /// The x where the ball last landed near the character; EndCharacterPosition reads it to
        /// pick the next landing and then overwrites it.
        /// </summary>
        private float LastEndX = 0;

        private Transform BallTrans;
        private GameObject BallMoldTarget;
        private Image BallPanel;
        private Transform CharacterTrans;
        private Transform StartTrans;
        private Transform MiddleTrans;
        private Transform EndTrans;
        private float mMoveTime;
        private Collider mBallCollider;
        private TurnType CurTurnType;

        protected override void OnRegister()
        {
            base.OnRegister();
            // Taps reach the game only through this listener; OnUnRegister removes it before the
            // base cleanup.
            m_DownSingal.AddListener(ProcessScenePress);
        }

        protected override void OnUnRegister()
        {
            m_DownSingal.RemoveListener(ProcessScenePress);
            base.OnUnRegister();
        }

        private void Update()
        {
            // Keyboard A and D play the left and right move animations directly, without moving
            // the character.
            if (Input.GetKeyDown(KeyCode.A))
            {
                mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_left_move);
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_right_move);
            }
        }

        /// <summary>
        /// Grades a tap on the ball during its flight toward the player by the panel's world z:
        /// below 1.5 is Bad with no points, below 2 is Good for 1, anything further is Cool for 3;
        /// e.g. z 1.8 gives Good. Restarting BallMove drops the rest of the current flight, so the
        /// ball heads back to the character from where it was hit.
        /// </summary>
        public void ProcessScenePress(FingerDownEvent pDownEvent)
        {
            if (!EnableCatchBall())
            {
                return;
            }

            // While the guide is pending but not yet shown, taps are ignored, so the first catch
            // happens under the guide's paused prompt.
            if (EnableGuide && !InGuide)
            {
                return;
            }

            StopCoroutine("BallMove");
            SuccessCatchBall = true;
			PlayBallParticle();
            CCSound.Play("8.12");

            Vector3 ScreenPos = getScreenPos();

            if (BallPanel.transform.position.z < 1.5f)
            {
                mShowBallScoreSignal.Dispatch(ScoreType.Bad, ScreenPos);
            }
            else if (BallPanel.transform.position.z < 2)
            {
                AddSuccessCount(1);
                mShowBallScoreSignal.Dispatch(ScoreType.Good, ScreenPos);
            }
            else
            {
                AddSuccessCount(3);
                mShowBallScoreSignal.Dispatch(ScoreType.Cool, ScreenPos);
            }

            StartCoroutine("BallMove");

            if (InGuide)
            {
                // The guide is switched off in the saved record before StopGuide restores the time
                // scale, so it is not offered in later rounds.
                GameMainController.Record.SetGuideEnable("Guide_Park_Ball", false);
                StopGuide();
            }
        }

        /// <summary>
        /// Converts the current pointer position to UI world space with z flattened to 0, for
        /// placing the score popup.
        /// </summary>
        private Vector3 getScreenPos()
        {
            Vector3 ScreenPos = CCTool.GetScreenToUIWorldPos(Input.mousePosition);
            ScreenPos.z = 0f;
            return ScreenPos;
        }

        /// <summary>
        /// A tap counts only when the ball exists, is on its flight toward the player, has local z
        /// of at least 1, and a raycast from the pointer hits the ball's collider.
        /// </summary>
        private bool EnableCatchBall()
        {
            if (BallTrans == null)
            {
                return false;
            }

            if (!IsBallMoveToPlayer)
            {
                return false;
            }

            float ballZ = BallTrans.localPosition.z;
            if (ballZ < 1)
            {
                return false;
            }

            RaycastHit hit = CCCollider.GetColliderHit(mBallCollider, Input.mousePosition);
            if (hit.collider != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the ball prefab at BallStartPosion and caches its parts: the SphereCollider's
        /// object is the mesh that is scaled and spun, the Image is the depth panel, and the child
        /// Collider is the tap target. The two empty objects hold the curve's middle and end points
        /// for every flight. Must run before the other ball methods, which return early while
        /// BallTrans is null.
        /// </summary>
        private void CreateBall()
        {
            BallTrans = CCLoad.LoadGameObject(ballPerfabName, BallStartPosion).transform;
            BallMoldTarget = BallTrans.GetComponentInChildren<SphereCollider>().gameObject;
            BallPanel = BallTrans.GetComponentInChildren<Image>();
            CharacterTrans = this.mAnimCtrl.transform;
            mBallCollider = BallTrans.GetComponentInChildren<Collider>();
            MiddleTrans = new GameObject().transform;
            EndTrans = new GameObject("EndTrans").transform;

            StartCoroutine("BallMove");
        }

        /// <summary>
        /// Loops until stopped: each pass sends the ball to the character, then sounds and sends it
        /// toward the player with CheckBallMiss running, and after an uncaught return waits one
        /// more second. Stopping and restarting it by name is how a catch cuts a pass short.
        /// </summary>
        private IEnumerator BallMove()
        {
            while (true)
            {
                SuccessCatchBall = false;
                StopCoroutine("CheckBallMiss");
                // Taps are rejected during this leg because EnableCatchBall requires this flag.
                IsBallMoveToPlayer = false;
                float randomTime = GetBallToCharacterTime();
                BallMoveToCharacter(randomTime);
                yield return new WaitForSeconds(randomTime);

                CCSound.Play("8.12");
                StartCoroutine("CheckBallMiss");
                IsBallMoveToPlayer = true;
                randomTime = GetRandomTime();
                BallMoveToPlayer(randomTime);
                yield return new WaitForSeconds(randomTime);

                if (!SuccessCatchBall)
                {
                    yield return new WaitForSeconds(1f);
                }
            }
        }

        /// <summary>
        /// Polls once per frame until a catch; once the ball's local z passes 3.35 it reports a
        /// single Miss at the screen centre and ends.
        /// </summary>
        private IEnumerator CheckBallMiss()
        {
            while (!SuccessCatchBall)
            {
                if (BallTrans == null)
                {
                    yield break;
                }

                if (BallTrans.localPosition.z > 3.35f)
                {
                    Vector3 screenPos = CCTool.GetScreenToUIWorldPos(new Vector3(Screen.width / 2, Screen.height / 2, 0));
                    screenPos.z = 0;
                    mShowBallScoreSignal.Dispatch(ScoreType.Miss, screenPos);
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Flight time scales with the ball's depth ahead of the character: ballTime = distance /
        /// 4.2 * 1.5, then a random value up to 0.5 s longer, floored at 0.8 s. E.g. ball at z 4.2
        /// and character at 0 gives 1.5 to 2.0 s; ball at z 1.4 gives 0.5 to 1.0 s, raised to at
        /// least 0.8.
        /// </summary>
        private float GetBallToCharacterTime()
        {
            float Distance = BallTrans.position.z - CharacterTrans.position.z;
            float ballTime = Distance / BallStartPosion.z * 1.5f;
            float randomTime = Random.Range(ballTime, ballTime + 0.5f);
            randomTime = Mathf.Max(0.8f, randomTime);
            return randomTime;
        }

        private float GetRandomTime()
        {
            // The return flight takes between 2 and 2.5 seconds.
            return Random.Range(2f, Min_Z);
        }

        private void BallMoveToCharacter(float MoveTime)
        {
            // StartTrans is the ball's own transform, so the curve starts at its current position.
            // The middle point is listed twice, giving LeanTween one four-point curve with both
            // control points on the raised midpoint.
            StartTrans = BallTrans.transform;
            this.EndTrans.position = EndCharacterPosition();
            MiddleTrans.position = MiddlePosition(StartTrans, EndTrans);
            Vector3[] path = new Vector3[] { StartTrans.localPosition, MiddleTrans.localPosition, MiddleTrans.localPosition, EndTrans.localPosition};
            
            LeanTween.cancel(BallTrans.gameObject);
            LeanTween.moveLocal(BallTrans.gameObject, path, MoveTime);
            
            // Tells RotateBall which way to spin the mesh.
            isForward = true;
            
            StopCoroutine("RotateBall");
            StartCoroutine("RotateBall", MoveTime);
            // The character's run and jump use the same MoveTime, so it reaches the landing x as
            // the ball arrives.
            StartCoroutine("MoveCharacter", MoveTime);
        }

        private void BallMoveToPlayer(float MoveTime)
        {
			PlayBallParticle();

            StartTrans = BallTrans.transform;
            EndTrans.position = EndPlayerPosition();
            MiddleTrans.position = MiddlePosition(StartTrans, EndTrans);

            Vector3[] path = new Vector3[] { StartTrans.localPosition, MiddleTrans.localPosition, MiddleTrans.localPosition, EndTrans.localPosition };
            LeanTween.cancel(BallTrans.gameObject);
            LeanTween.moveLocal(BallTrans.gameObject, path, MoveTime);
            isForward = false;
            StopCoroutine("RotateBall");
            StartCoroutine("RotateBall", MoveTime);
        }

        /// <summary>
        /// Midpoint of the two world positions, lifted by a random 0.2 to 0.4 and capped at height
        /// 0.9; e.g. ends at y 0.3 and 0.7 give 0.5 + 0.3 = 0.8, while a lift of 0.4 is capped to
        /// 0.9.
        /// </summary>
        private Vector3 MiddlePosition(Transform Start, Transform End)
        {
            Vector3 middle = (Start.position + End.position);
            middle = middle * 0.5f;
            middle.y = middle.y + Random.Range(0.2f, 0.4f);
            middle.y = Mathf.Min(middle.y, 0.9f);
            return middle;
        }
        
        /// <summary>
        /// Picks the next landing x near the character, kept within half the visible width at the
        /// character's depth minus 0.8. After a landing on one side, the next is drawn from a point
        /// moved 0.3 toward the centre out to the far limit; e.g. with maxWith 1 and LastEndX -0.6
        /// the range is -0.3 to 0.4. A last x of exactly 0 allows the full clamped span.
        /// </summary>
        private Vector3 EndCharacterPosition()
        {
            float screenWith = CCTool.GetSceneSize(this.CharacterTrans.position.z).x;
            float maxWith = screenWith / 2 - 0.8f;
            float smallestendpos = LastEndX - maxWith;
            float biggestpos = LastEndX + maxWith;
            smallestendpos = Mathf.Clamp(smallestendpos, -maxWith, maxWith);
            biggestpos = Mathf.Clamp(biggestpos, -maxWith, maxWith);
            float endX = 0;
            if (LastEndX < 0)
            {
                LastEndX = LastEndX + MaxJumpLength;
                endX = Random.Range(LastEndX, biggestpos);
            }
            else if (LastEndX > 0)
            {
                LastEndX = LastEndX - MaxJumpLength;
                endX = Random.Range(smallestendpos, LastEndX);
            }
            else
            {
                endX = Random.Range(smallestendpos, biggestpos);
            }

            LastEndX = endX;
            // Only x changes; height and depth come from BallEndPosion.
            Vector3 endPos = BallEndPosion;
            endPos.x = endX;
            return endPos;
        }

        private float lastPlayerEndX = 0;
        /// <summary>
        /// Picks the x the ball returns to near the player, alternating sides. After a landing left
        /// of 0 it picks 0.05 to 0.15, after one right of 0 it picks -0.15 to -0.05, and after 0
        /// anything within ±0.15. Height and depth come from BallStartPosion.
        /// </summary>
        private Vector3 EndPlayerPosition()
        {
            float playerEndX = 0;
            if (lastPlayerEndX < 0)
            {
                playerEndX = playerEndX + 0.05f;
                playerEndX = Random.Range(playerEndX, 0.15f);
            }
            else if (lastPlayerEndX > 0)
            {
                playerEndX = playerEndX - 0.05f;
                playerEndX = Random.Range(-0.15f, playerEndX);
            }
            else
            {
                playerEndX = Random.Range(-0.15f, 0.15f);
            }

            // The alternation state is stored before the guide override, so a centred guide throw
            // does not reset it.
            lastPlayerEndX = playerEndX;
            
            // Guide
            if (InGuide)
            {
                playerEndX = 0f;
            }

            Vector3 endPos = BallStartPosion;
            endPos.x = playerEndX;
            return endPos;
        }

        private void PlayBallParticle()
        {
            // Plays every particle system under the ball; called on each catch and at the start of
            // each return flight.
            ParticleSystem[] particles = BallTrans.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particle in particles)
            {
                particle.Play();
            }
        }

        /// <summary>
        /// Returns the character's x when endPos is within 0.3 of it; otherwise returns endPos
        /// moved 0.3 back toward the character, e.g. character at 0 and endPos 1 give 0.7.
        /// </summary>
        private float GetMiddlePos(float endPos)
        {
            float MiddelPos = endPos;
            bool isRight = endPos > CharacterTrans.position.x ? true : false;
            float Offset = Mathf.Abs(endPos - CharacterTrans.position.x);
            if (Offset < MaxJumpLength)
            {
                return CharacterTrans.position.x;
            }

            if (MiddelPos - CharacterTrans.position.x > 0)
            {
                MiddelPos -= MaxJumpLength;
            }
            else
            {
                MiddelPos += MaxJumpLength;
            }

            return MiddelPos;
        }

        /// <summary>
        /// Runs the character toward the ball's landing x over allTime, ending with a 12-frame (0.4
        /// s) jump. When the landing is more than 0.3 away, it runs at 0.8 units per second to a
        /// point 0.3 short of it, with the start delayed so the run ends at allTime - 0.4. E.g.
        /// allTime 1.8 and x 0 to 1.0: waits 0.525 s, runs to 0.7 in 0.875 s, then jumps. Otherwise
        /// it stays put until the jump.
        /// </summary>
        private IEnumerator MoveCharacter(float allTime)
        {
            float end_x = EndTrans.position.x;
            float offset = Mathf.Abs(end_x - CharacterTrans.position.x);
            // True when the landing x is greater than the character's x; it selects the left_move
            // animation and a stop point below end_x.
            bool toLeft = end_x > CharacterTrans.position.x ? true : false;

            int HIGHFrame = 12;
            HIGHFrame = 12;
            
            float highTime = HIGHFrame / 30f;
            if (offset > MaxJumpLength)
            {
                highTime = HIGHFrame / 30f;
            }

            float move_maxTime = allTime - highTime;
            float move_time = move_maxTime;

            if (offset > MaxJumpLength)
            {
                float middle_x;
                if (toLeft)
                {
                    middle_x = end_x - MaxJumpLength;
                }
                else
                {
                    middle_x = end_x + MaxJumpLength;
                }

                move_time = Mathf.Abs(middle_x - CharacterTrans.position.x)/0.8f;
                // A run longer than the time available is shortened to fit instead of waiting
                // first.
                if (move_time > move_maxTime)
                    move_time = move_maxTime;
                else
                    yield return new WaitForSeconds(move_maxTime - move_time);

                LeanTween.cancel(CharacterTrans.gameObject);
                CCAction.MoveX(CharacterTrans.gameObject, middle_x, move_time, LeanTweenType.linear);
                if (toLeft)
                {
                    mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_left_move);
                }
                else
                {
                    mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_right_move);
                }
            }

            yield return new WaitForSeconds(move_time);

            // The jump is chosen from the gap left after the run: more than 0.1 toward greater x
            // uses left_jump, more than 0.5 toward smaller x uses right_jump, anything between
            // uses up_jump.
            if (end_x - CharacterTrans.position.x > 0.10000001f)
            {
                mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_left_jump);
            }
            else if (end_x - CharacterTrans.position.x < -0.5f)
            {
                mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_right_jump);
            }
            else
            {
                mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_up_jump);
            }

            LeanTween.cancel(CharacterTrans.gameObject);
            CCAction.MoveX(CharacterTrans.gameObject, end_x, highTime, LeanTweenType.linear);
            yield return new WaitForSeconds(highTime);
        }

        /// <summary>
        /// Moves the character object to the world origin over its x distance divided by 8, e.g.
        /// 0.25 s from x 2, then plays the standby animation.
        /// </summary>
        private IEnumerator MoveBack()
        {
            if (CharacterTrans != null)
            {
                LeanTween.cancel(CharacterTrans.gameObject);
            }
            Vector3 CharacterPos = this.mAnimCtrl.transform.position;
            Vector3 EndPos = Vector3.zero;
            float offset = EndPos.x - CharacterPos.x;
            float delayTime = Mathf.Abs(offset) / 8;
            if (offset > 0)
            {
                mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_left_move);
            }
            else
            {
                mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_right_move);
            }

            CCAction.Move(mAnimCtrl.gameObject, EndPos, delayTime, LeanTweenType.linear);
            yield return new WaitForSeconds(delayTime);
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Homeplay_Ball_Standby);
        }

        /// <summary>
        /// Shows the depth panel only during the flight toward the player and once its world z
        /// reaches 1, scaled to 1.1 times the ball mesh. Its colour follows the scoring bands in
        /// ProcessScenePress: red fading in from 1 to 1.5, red to yellow from 1.5 to 2, yellow to
        /// green from 2 to 2.5, green beyond. Values exactly on 1, 1.5 or 2 fall to the green
        /// branch. E.g. z 1.75 gives (1, 0.5, 0, 1).
        /// </summary>
        protected void UpdateBallPanel()
        {
            if (BallPanel == null)
            {
                return;
            }

            if (BallTrans == null)
            {
                return;
            }

            if (!IsBallMoveToPlayer)
            {
                BallPanel.gameObject.SetActive(false);
                return;
            }

            //Scale
            float moldZ = BallMoldTarget.transform.localScale.x;
            BallPanel.transform.localScale = Vector3.one * moldZ;
            BallPanel.transform.localScale = Vector3.one * moldZ * 1.1f;

            if (BallPanel.transform.position.z < 1f)
            {
                BallPanel.gameObject.SetActive(false);
                return;
            }

            BallPanel.gameObject.SetActive(true);

            //Color
            float r = 1f;
            float g = 0f;
            float b = 0f;
            float a = 1f;
            if (BallPanel.transform.position.z > 1f && BallPanel.transform.position.z < 1.5f)
            {
                r = 1f;
                g = 0f;
                b = 0f;
                a = (BallPanel.transform.position.z - 1f) / 0.5f;
                if (a > 1)
                {
                    a = 1.0f;
                }
            }
            else if (BallPanel.transform.position.z > 1.5f && BallPanel.transform.position.z < 2f)
            {
                r = 1f;
                g = (BallPanel.transform.position.z - 1.5f) / 0.5f;
                b = 0f;
                a = 1f;
            }
            else if (BallPanel.transform.position.z > 2f && BallPanel.transform.position.z < Min_Z)
            {
                r = 1.0f - (BallPanel.transform.position.z - 2) / 0.5f;
                g = 1f;
                b = 0;
                a = 1f;
            }
            else
            {
                r = 0f;
                g = 1f;
                b = 0f;
                a = 1f;
            }

            BallPanel.color = new Color(r, g, b, a);

            //Update Guide
            UpdateGuide();
        }

        /// <summary>
        /// The mesh keeps scale 1 while the ball's world z is at most 40; beyond that its scale is
        /// 1 minus half of (z - 40) / (BallStartPosion.z - 40).
        /// </summary>
        protected void UpdateBallScale()
        {
            if (BallTrans == null)
            {
                return;
            }

            float Distance = BallTrans.transform.position.z;
            float MinDistance = 40f;
            float minScale = 0.5f;

            if (Distance > MinDistance)
            {
                float MoldZ = 1 - (Distance - MinDistance) / (this.BallStartPosion.z - MinDistance) * (1 - minScale);
                BallMoldTarget.transform.localScale = Vector3.one * MoldZ;
            }
            else
            {
                BallMoldTarget.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Fires the guide once. When a pending guide sees the panel pass z 2.5, it shows a touch
        /// hint 1.2 UI units above the ball's screen position and sets Time.timeScale to 0. That
        /// also halts the countdown in GameUpdate, which subtracts Time.deltaTime.
        /// ProcessScenePress then accepts the tap, and StopGuide resumes time.
        /// </summary>
        protected void UpdateGuide()
        {
            if (BallPanel == null)
            {
                return;
            }

            if (EnableGuide)
            {
                if (this.BallPanel.transform.position.z > Min_Z)
                {
                    Vector3 ShowTouchPos = CCTool.GetSceneToScreenPos(this.BallTrans.position);
                    ShowTouchPos = CCTool.GetScreenToUIWorldPos(ShowTouchPos);
                    ShowTouchPos.z = 0f;
                    ShowTouchPos.y = ShowTouchPos.y + 1.2f;
                    mGuide.ShowTouch(ShowTouchPos);
                    Time.timeScale = 0;
                    InGuide = true;
                    EnableGuide = false;
                }
            }
        }

        /// <summary>
        /// Restores normal time even when no guide manager is set; OnGameEnd also calls it so a
        /// guide pause does not carry past the round.
        /// </summary>
        protected void StopGuide()
        {
            if (mGuide != null)
            {
                mGuide.HideTouch();
            }
            Time.timeScale = 1;
            InGuide = false;
        }

        private bool isForward = true;
        /// <summary>
        /// Spins the ball mesh 5 degrees about its local y per step, positive toward the character
        /// and negative toward the player, until time runs out or the mesh is destroyed. Time is
        /// reduced by Time.deltaTime, while each step waits at least 0.01 s.
        /// </summary>
        private IEnumerator RotateBall(float time)
        {
            while (time>0)
            {
                time = time - Time.deltaTime;
                if (BallMoldTarget == null)
                {
                    yield break;
                }
                if (isForward)
                {
                    BallMoldTarget.transform.localEulerAngles = new Vector3(BallMoldTarget.transform.localEulerAngles.x, BallMoldTarget.transform.localEulerAngles.y + 5f, BallMoldTarget.transform.localEulerAngles.z);
                }
                else
                {
                    BallMoldTarget.transform.localEulerAngles = new Vector3(BallMoldTarget.transform.localEulerAngles.x, BallMoldTarget.transform.localEulerAngles.y - 5f, BallMoldTarget.transform.localEulerAngles.z);
                }
                yield return new WaitForSeconds(0.01f);
            }
        }
        #region 更新头部角度
        /// <summary>
        /// Turns the head toward a point 10 units below the ball. The parent's up axis is pointed
        /// at it, the head gets a -90 degree local yaw, and its world rotation is captured. The
        /// parent's rotation is then restored and the captured rotation reapplied, so only the head
        /// ends up turned.
        /// </summary>
        private void UpdateHead()
        {
            if (BallTrans == null)
            {
                return;
            }

            Vector3 BallPos = this.BallTrans.position;
            BallPos.y -= 10f;
            Vector3 pos = BallPos - TargetHead.transform.position;
            Quaternion parRotate = TargetHead.transform.parent.rotation;
            TargetHead.transform.parent.up = pos;
            TargetHead.transform.localEulerAngles = Vector3.zero;
            Vector3 EditAngles = TargetHead.transform.localEulerAngles;
            EditAngles.y -= 90f;
            TargetHead.transform.localEulerAngles = EditAngles;
            Quaternion quat = TargetHead.transform.rotation;
            TargetHead.transform.parent.rotation = parRotate;
            TargetHead.transform.rotation = quat;
        }
#endregion
        #region override method

        /// <summary>
        /// Adds to the round's count shown in the UI and passes the same amount to the base
        /// AddScore.
        /// </summary>
        private void AddSuccessCount(int count)
        {
            SuccessCount = SuccessCount + count;
            mGameUIControl.SetScoreNum(SuccessCount);
            AddScore(count);
        }

        protected override void OnGameStart()
        {
            base.OnGameStart();
            if (this.mGameType == GameType.PlayBall)
            {
                InitState();
            }
        }

        /// <summary>
        /// The guide is stopped first to restore Time.timeScale, coroutines are stopped by name,
        /// then the ball and both curve helpers are destroyed; RotateBall ends by itself once the
        /// mesh is gone. The head is tweened back to the pose saved at start, then looked up and
        /// its pose saved again, and the camera and character return to their scene positions.
        /// </summary>
        protected override void OnGameEnd()
        {
            if (this.mGameType == GameType.PlayBall)
            {
                StopGuide();
                StopCoroutine("MoveCharacter");
                StopCoroutine("BallMove");
                StopCoroutine("CheckBallMiss");
                if (BallTrans != null)
                {
                    Object.Destroy(BallTrans.gameObject);
                    Object.Destroy(MiddleTrans.gameObject);
                    Object.Destroy(EndTrans.gameObject);
                }
                CCAction.Move(TargetHead, this.HeadScenePos, 0.5f, LeanTweenType.linear);
                CCAction.RotateTo(TargetHead, HeadSceneAngles, 0.5f, LeanTweenType.linear);
                TargetHead = GameObject.Find("Bip001 Head");
                HeadScenePos = TargetHead.transform.localPosition;
                HeadSceneAngles = TargetHead.transform.localEulerAngles;

                CCAction.Move(Camera.main.gameObject, SceneCameraPos, 1f, LeanTweenType.linear);
                StartCoroutine(MoveBack());
            }
            base.OnGameEnd();
        }

        protected override IEnumerator GameUpdate()
        {
            if (mGameType == GameType.PlayBall)
            {
                CreateBall();
                // Counts down by frame time, with the bar at mGameTime / 30, e.g. 0.5 with 15 s
                // left; the loop ends once time reaches 0.
                while (mGameTime > 0)
                {
                    mGameTime -= Time.deltaTime;
                    mGameUIControl.SetTimeProgress(mGameTime / MaxTimeCount);
                    if (mGameTime <= 0)
                    {
                        StopCoroutine("StartPlaySkipping");
                        yield break;
                    }
                    UpdateBallScale();
                    UpdateBallPanel();

                    yield return new WaitForEndOfFrame();
                }
            }
        }

        #endregion
        #region 游戏功能

        /// <summary>
        /// Resets timer and score, then saves the head's local pose, the camera position and the
        /// guide flag. Then it moves the camera to the game view and switches the character to the
        /// ball animation set. Needs an object named Bip001 Head in the scene.
        /// </summary>
        private void InitState()
        {
            mAnimCtrl.SetAutoSwithEnable(true);
            mGameTime = MaxTimeCount;
            SuccessCount = 0;
            mGameUIControl.SetScoreNum(0);
            mGameUIControl.SetTimeProgress(1);
            TargetHead = GameObject.Find("Bip001 Head");
            HeadScenePos = TargetHead.transform.localPosition;
            HeadSceneAngles = TargetHead.transform.localEulerAngles;

            EnableGuide = GameMainController.Record.GetGuideEnale("Guide_Park_Ball");
            mGuide = GameMainController.Guide;
            InGuide = false;

            SceneCameraPos = Camera.main.transform.localPosition;
            CCAction.Move(Camera.main.gameObject, GameCameraPos, 1f, LeanTweenType.linear);

            mAnimCtrl.SetAnimationData(new HomePlayBallAnimationData());
            mAnimCtrl.SwitchAnimation();
        }
        #endregion
    }
}

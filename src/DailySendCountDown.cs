/*
 * Shows the time left until an unlock, read from injected game data, as a countdown in a UI text
 * field, refreshing it once a second in a coroutine that starts with the view. When the time
 * reaches zero it dispatches a store price update, calls OnFinish and deactivates its own game
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class DailySendCountDown : GameView {

        [SerializeField]
        Text m_CountDownText;
        UnityEngine.Time tCountDownNum;

        [Inject]
        public GameData m_Data { get; set; }

		[Inject]
		public StoreUpdatePriceSignal m_RequestUpdatePriceSignal {get;set;}


        /// <summary>
        /// Defaults to an empty action so it can be invoked without a null check.
        /// </summary>
        public Action OnFinish = () => { };

        void Start () {

                StartCoroutine(UpdateRemainingTimeLabel());
        }

        IEnumerator UpdateRemainingTimeLabel()
        {
                yield return new WaitForEndOfFrame();

                // With no text field the coroutine ends here, so OnFinish never runs and the
                // object stays active.
                if (m_CountDownText == null)
                {
                        yield break;
                }

                // Get remaining time span.
                TimeSpan remainingTime = m_Data.UnlockRemainingTimeSpan;

                // While time period is not over.
                while (remainingTime.TotalSeconds > 0)
                {
                        // For example, 2 h 5 min 9 s left gives "02:05:09".
                        string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
                        // Set text.
                        m_CountDownText.text = timeText;

                        // The time is read again from the data after each wait, so any lateness in
                        // the one-second wait is not carried into the next display.
                        yield return new WaitForSeconds(1);

                        // Get new remaining time span.
                        remainingTime = m_Data.UnlockRemainingTimeSpan;
                }

				m_RequestUpdatePriceSignal.Dispatch ();
                // Runs after the price update is dispatched and before the object is hidden.
                OnFinish();
                gameObject.SetActive(false);
        }
}

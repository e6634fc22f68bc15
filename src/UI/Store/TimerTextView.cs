/*
 * Counts down whole seconds on a TextMeshPro text and shows the time as optional days plus
 * hh:mm:ss. It uses unscaled time, so a paused timeScale does not stop it.
 */
using System;
using TMPro;
using UnityEngine;

namespace UI.Store
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TimerTextView : MonoBehaviour
    {
        private int timeRemainingSec;
        private TextMeshProUGUI timeText;
        private float timeElapsed;

        private void Awake()
        {
            timeText = GetComponent<TextMeshProUGUI>();
        }

        public void SetTimeRemaining(int timeRemainingSec)
        {
            this.timeRemainingSec = timeRemainingSec;
            updateTimeText();
        }

        public int GetTimeRemaining()
        {
            return this.timeRemainingSec;
        }

        private void Update()
        {
            // Stops at zero; a negative value set from outside would keep counting down.
            if (timeRemainingSec == 0)
            {
                return;
            }

            timeElapsed += Time.unscaledDeltaTime;

            if (timeElapsed < 1)
            {
                return;
            }

            // Resetting to 0 drops any extra time: a 1.3-second frame counts as one second and
            // loses 0.3.
            timeElapsed = 0;
            timeRemainingSec--;
            updateTimeText();
        }

        private void updateTimeText()
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(timeRemainingSec);

            string timeFormatted = string.Empty;

            // For example, 90061 seconds shows "1 day, 01:01:01", 3661 shows "01:01:01", and two
            // or more days use "days".
            if (timeSpan.Days > 1)
            {
                timeFormatted = timeSpan.Days.ToString("0") + " days, ";
            }
            else if (timeSpan.Days == 1)
            {
                timeFormatted = timeSpan.Days.ToString("0") + " day, ";
            }

            timeFormatted += timeSpan.Hours.ToString("00") +
                  ":" + timeSpan.Minutes.ToString("00") +
                  ":" + timeSpan.Seconds.ToString("00");

            timeText.text = timeFormatted;
        }
    }
}

/*
 * Renders one row of a quest's upgrade panel: an icon, the current value, and either the change
 * the next upgrade brings or -- at max level. Every number passes through GetSuffixedString.
 * Depending on isTimeValue, set by the owner, that method either treats the number as turns scaled
 * by zoneTurnFrequency or floors it and formats it as a plain number.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Utils;
using System;

namespace UI.Quests
{
    public class UpgradeQuestRowView : MonoBehaviour
    {
        [SerializeField]
        private Image questParameterIcon;
        [SerializeField]
        private TextMeshProUGUI currentText;
        [SerializeField]
        private TextMeshProUGUI upgradeDifferenceText;

        /// <summary>
        /// Set by the owning code before SetValues; it switches all of this row's numbers to time
        /// formatting.
        /// </summary>
        [HideInInspector]
        public bool isTimeValue;


        public void SetValues(Sprite fieldIcon, double currentValue, double upgradedValue, float range, bool maxLevel, bool isPercentage, float zoneTurnFrequency)
        {
            // A null icon or a current value of -1 hides the whole row and leaves the texts
            // unchanged.
            if (fieldIcon == null || currentValue == -1)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
                questParameterIcon.sprite = fieldIcon;
                if (isPercentage)
                {
                    currentText.text = GetSuffixedString(currentValue, zoneTurnFrequency) + "%";
                }
                else if (range > 0)
                {
                    // With a range the value is shown as a span, so 100 with range 0.2 becomes
                    // 80-120 before suffix formatting.
                    currentText.text = GetSuffixedString(currentValue * (1 - range), zoneTurnFrequency) + "-" + GetSuffixedString(currentValue * (1 + range), zoneTurnFrequency);
                }
                else
                {
                    currentText.text = GetSuffixedString(currentValue, zoneTurnFrequency);
                }

                if (!maxLevel)
                {
                    if (range > 0)
                    {
                        upgradeDifferenceText.text = GetSuffixedString(upgradedValue * (1 - range), zoneTurnFrequency) + "-" + GetSuffixedString(upgradedValue * (1 + range), zoneTurnFrequency);
                    }
                    else
                    {
                        // Only the current value is floored here, so 10.7 upgrading to 12 shows
                        // +2. A zero or negative difference is shown without a plus sign.
                        double upgradeDifference = upgradedValue - Math.Floor(currentValue);

                        if (upgradeDifference <= 0)
                        {
                            upgradeDifferenceText.text = GetSuffixedString(upgradeDifference, zoneTurnFrequency);
                        }
                        else if (upgradeDifference > 0)
                        {
                            upgradeDifferenceText.text = "+" + GetSuffixedString(upgradeDifference, zoneTurnFrequency);
                        }
                    }
                }
                else
                {
                    upgradeDifferenceText.text = "--";
                }
            }
        }

        private string GetSuffixedString(double value, float zoneTurnFrequency)
        {
            if (isTimeValue)
            {
                // The value is multiplied by the turn frequency and floored to an int, so 3 with
                // frequency 1.5 gives 4.
                return NumberUtils.GetSuffixedStringTime((int)Math.Floor(zoneTurnFrequency * value));
            }
            else
            {
                return NumberUtils.GetSuffixedStringFromNumber(Math.Floor(value));
            }
        }
    }
}

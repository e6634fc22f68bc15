/*
 * Shows a quest node's UI card, with a one-based title, a type icon, a level badge whose
 * background follows the level, gold and XP multiplier badges, and one progress bar used for both
 * quest progress and recharge. The controller sets the quest type before SetProgressing or
 * SetRecharging, because both choose colours or the boss countdown from the stored type.
 */
namespace World.Zones.Quests
{
	using UI.Quests;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;

    public class QuestNodeDataView : MonoBehaviour
	{
		private const string TITLE_BASE_TEXT = "Quest ";

		[SerializeField]
		private QuestTypeToSpritePair[] QuestTypeToIcon;
		[SerializeField]
		private TextMeshProUGUI questTitle;
		[SerializeField]
		private Image questLevelBackground;
		[SerializeField]
		private TextMeshProUGUI questLevel;
		[SerializeField]
		private Image progressBar;
		[SerializeField]
		private Image questTypeImage;
		[SerializeField]
		private GameObject goldCardMultiplierContainer;
		[SerializeField]
		private TextMeshProUGUI goldCardMultiplier;
		[SerializeField]
		private GameObject xpCardMultiplierContainer;
		[SerializeField]
		private TextMeshProUGUI xpCardMultiplier;
		[SerializeField]
		private Sprite[] questLevelBackgroundSprites;
		[SerializeField]
		private Color exploreProgressColour;
		[SerializeField]
		private Color combatProgressColour;
		[SerializeField]
		private Color rechargeColour;
		[SerializeField]
		private TextMeshProUGUI countdownTimer;

		private QuestType questType;

		public void SetQuestIndex(int zoneBasedIndex)
		{
			// The index is zero-based, so index 0 shows as "Quest 1".
			questTitle.text = TITLE_BASE_TEXT + (zoneBasedIndex + 1);
		}

		public void SetQuestType(QuestType questType)
		{
			this.questType = questType;
			// The icon for an enum value n is stored at array index n - 1, so the array must be
			// ordered by enum value, starting from 1.
			questTypeImage.sprite = QuestTypeToIcon[(int)questType - 1].QuestTypeIcon;
		}

		public void SetProgressing()
		{
			if (questType == QuestType.Explore)
				progressBar.color = exploreProgressColour;
			else
				progressBar.color = combatProgressColour;

			// The countdown timer is shown only while a Boss quest recharges, so it is hidden when
			// progress resumes.
			countdownTimer.gameObject.SetActive(false);
		}

		public void SetNormalizedProgress(float normalizedProgress)
		{
			progressBar.fillAmount = normalizedProgress;
		}

		public void SetRecharging()
		{
			progressBar.color = rechargeColour;

			if (questType == QuestType.Boss)
			{
				countdownTimer.gameObject.SetActive(true);
			}
		}

		public void SetNormalizedRecharge(float normalizedRecharge, string timer)
		{
			progressBar.fillAmount = normalizedRecharge;
			countdownTimer.text = timer;
		}

		/// <summary>
		/// Example with maxLevel 10: zero-based level 3 shows 4 with sprite 0 because 4 &lt; 5,
		/// level 7 shows 8 with sprite 1, and level 9 shows 10 with sprite 2.
		/// </summary>
		public void SetLevel(int zeroBasedLevel, int maxLevel)
		{
			int oneBasedLevel = zeroBasedLevel + 1;

			if (oneBasedLevel < maxLevel * 0.5)
			{
				questLevelBackground.sprite = questLevelBackgroundSprites[0];
			}
			else if (oneBasedLevel < maxLevel)
			{
				questLevelBackground.sprite = questLevelBackgroundSprites[1];
			}
			else
			{
				questLevelBackground.sprite = questLevelBackgroundSprites[2];
			}

			questLevel.text = oneBasedLevel.ToString();
		}

		public void SetCardGoldMultiplier(int cardGoldMultiplier)
		{
			// A multiplier of 1 or less means no bonus, so the badge is hidden.
			if (cardGoldMultiplier <= 1)
			{
				goldCardMultiplierContainer.SetActive(false);
			}
			else
			{
				goldCardMultiplierContainer.SetActive(true);
				goldCardMultiplier.text = cardGoldMultiplier.ToString();
			}
		}

		public void SetCardXpMultiplier(int cardXpMultiplier)
		{
			if (cardXpMultiplier <= 1)
			{
				xpCardMultiplierContainer.SetActive(false);
			}
			else
			{
				xpCardMultiplierContainer.SetActive(true);
				xpCardMultiplier.text = cardXpMultiplier.ToString();
			}
		}
	}
}

/*
 * Shows a guildhall's guildian count as "current/max" text and its spawn progress as an image fill
 * amount; GuildhallController supplies both values.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace World.Zones.Guildhalls
{
	public class GuildhallZoneDataView : MonoBehaviour
	{
		[SerializeField]
		private Image progressBar;

		[SerializeField]
		private TextMeshProUGUI currentGuildianCount;

		public void SetCurrentGuildianCount(int current, int max)
		{
			this.currentGuildianCount.text = current + "/" + max;
		}

		public void SetNormalizedProgressToSpawn(float progress)
		{
			this.progressBar.fillAmount = progress;
		}
	}
}

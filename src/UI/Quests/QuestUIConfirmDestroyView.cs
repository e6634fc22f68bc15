/*
 * Exposes the confirm and reject buttons of a quest destroy dialog for other code to wire.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI.Quests
{
	public class QuestUIConfirmDestroyView : MonoBehaviour
	{
        public Button confirmButton;
        public Button rejectButton;
    }
}

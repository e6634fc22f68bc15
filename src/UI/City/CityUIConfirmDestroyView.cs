/*
 * Holds the confirm and reject buttons of the guildian removal dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.City
{
  public class CityUIConfirmDestroyView : MonoBehaviour
  {
    public Button confirmButton;
    public Button rejectButton;
  }
}

/*
 * The city screen's MonoBehaviour. It exposes its child views, and shows, hides or steps back
 * through the upgrade panel and the removal dialog. Closing the whole screen by any route raises
 * CityUIViewClosed, which CityUIController handles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using World.Zones.Cities;
using World.Zones.Guildhalls;

namespace UI.City
{
  public class CityUIView : MonoBehaviour
  {
    public const string VIEW_PREFAB_NAME = "CityUIView";

    public event Action CityUIViewClosed;

    public Camera CityUICamera;
    public GuildianUISelectionList GuildianUISelectionList;
    public GuildhallGroupUIView GuildhallGroupUIView;
    public GuildhallUIUpgradeView GuildhallUIUpgradeView;
    public CityUIConfirmDestroyView cityUIConfirmDestroyView;

    /// <summary>
    /// Finds the CanvasScaler among the children on first access and caches it.
    /// </summary>
    public CanvasScaler CanvasScaler
    {
      get
      {
        if (canvasScaler == null)
        {
          canvasScaler = GetComponentInChildren<CanvasScaler>();
        }
        return canvasScaler;
      }
    }

    private CanvasScaler canvasScaler;

    [SerializeField]
    private Button closeButton;

    private void Awake()
    {
      this.closeButton.onClick.AddListener(HidePanel);
      // The removal dialog starts hidden and opens only through ShowConfirmRemoveScreen.
      cityUIConfirmDestroyView.gameObject.SetActive(false);
    }

    public void ShowView(CityModel cityModel, Vector3[] guildhallAnchoredPositions)
    {
      this.gameObject.SetActive(true);
      this.GuildhallGroupUIView.SetupViews(cityModel, guildhallAnchoredPositions);
      // The upgrade panel is hidden on every show, so the screen always opens on the guildhall
      // overview.
      this.GuildhallUIUpgradeView.gameObject.SetActive(false);
    }

    public void ShowConfirmRemoveScreen()
    {
      cityUIConfirmDestroyView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides both levels at once and always raises CityUIViewClosed.
    /// </summary>
    public void HideAll()
    {
      this.GuildhallUIUpgradeView.gameObject.SetActive(false);
      this.gameObject.SetActive(false);
      if (CityUIViewClosed != null)
      {
        CityUIViewClosed();
      }
    }

    /// <summary>
    /// Acts as a back button. While the upgrade panel is open, only that panel closes and its
    /// guildhall is cleared; otherwise the whole screen hides and CityUIViewClosed is raised.
    /// </summary>
    public void HidePanel()
    {
      if (this.GuildhallUIUpgradeView.gameObject.activeSelf)
      {
        this.GuildhallUIUpgradeView.gameObject.SetActive(false);
        this.GuildhallUIUpgradeView.guildhallModel = null;
      }
      else
      {
        this.gameObject.SetActive(false);
        if (CityUIViewClosed != null)
        {
          CityUIViewClosed();
        }
      }
    }

    public void ShowUpgradeUI()
    {
      this.GuildhallUIUpgradeView.gameObject.SetActive(true);
    }
  }


}

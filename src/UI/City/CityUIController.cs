/*
 * Drives the city screen, where the player places owned guildians into the guildhalls of one city,
 * ejects them, and opens the upgrade panel. SetCityModelAndGuildhallAnchoredPositions must be
 * called before ShowView. ShowView then builds the guildian list, shows the view, wires the
 * guildhall handlers and colours the upgrade buttons. Placing works in two clicks: a guildian row
 * is selected, which makes the guildhalls interactable, and a guildhall click then assigns that
 * guildian's model and updates equip counts. Ejecting stores the target guildhall until the
 * confirm dialog answers. Closing removes the handlers and clears the selection. Gold changes
 * recolour the upgrade buttons for as long as a city model is set.
 */
using Inventory;
using Inventory.Guildians;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using World.Zones.Cities;
using World.Zones.Guildhalls;

namespace UI.City
{
  public class CityUIController : IUIController
  {
    public CityUIView CityUIView;

    public Vector3 OriginalCameraPosition;

    public event Action<IUIController, bool> RequestFocus;
    public event Action<IUIController> ViewShown;
    public event Action<IUIController> ViewHidden;

    /// <summary>
    /// Tint for the background of the selected guildian row; unselected rows are reset to white.
    /// </summary>
    private static readonly Color32 SELECTED_GUILDIAN_COLOUR = new Color32(156, 255, 125, 255);

    private static readonly Color32 AVAILABLE_UPGRADE_BUTTON_COLOR = new Color32(82, 255, 98, 255);
    private static readonly Color32 UNAVAILABLE_UPGRADE_BUTTON_COLOR = new Color32(255, 185, 97, 255);

    /// <summary>
    /// The currently selected guildian row, or null when none is selected.
    /// </summary>
    private GuildianUIListItem guildianUIListItem;

    private GuildhallUIUpgradeController guildhallUIUpgradeController;

    private CityModel cityModel;
    /// <summary>
    /// The guildhall waiting for the removal dialog's answer; it is set by OnEjectGuildianSelected
    /// and used by OnConfirmRemove.
    /// </summary>
    private GuildhallModel guildhallModel;
    private Vector3[] guildhallAnchoredPositions;
    private Inventory.InventoryModel playerInventoryModel;

    private Dictionary<GuildianType, Sprite> guildianTypeToSprite = new Dictionary<GuildianType, Sprite>();

    public bool IsViewVisible => this.CityUIView.gameObject.activeSelf;

    public UIViewType UIViewType => UIViewType.City;

    public CityUIController(CityUIView cityUIView)
    {
      this.CityUIView = cityUIView;
      this.CityUIView.CityUIViewClosed += onCityUIViewClosed;
      this.CityUIView.cityUIConfirmDestroyView.confirmButton.onClick.AddListener(OnConfirmRemove);
      this.CityUIView.cityUIConfirmDestroyView.rejectButton.onClick.AddListener(OnRejectRemove);
      this.guildhallUIUpgradeController = new GuildhallUIUpgradeController(cityUIView.GuildhallUIUpgradeView);
      Player.PlayerModel playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<Player.PlayerModel>();
      playerInventoryModel = playerModel.InventoryModel;
      playerModel.InventoryModel.GoldCurrencyAmountUpdated += onCurrencyUpdated;

      // Icons are built once per controller and reused on every ShowView.
      buildGuildianIconsDictionary();
    }

    private void OnRejectRemove()
    {
      this.CityUIView.cityUIConfirmDestroyView.gameObject.SetActive(false);
    }

    private void OnConfirmRemove()
    {
      this.CityUIView.cityUIConfirmDestroyView.gameObject.SetActive(false);
      EjectGuildian(guildhallModel);
    }

    /// <summary>
    /// The amount is ignored; every guildhall of the current city is checked again. Index i in
    /// GuildhallModels must line up with guildhallPool[i], so the pool needs at least as many
    /// entries as the city has guildhalls.
    /// </summary>
    private void onCurrencyUpdated(double newCurrencyAmount)
    {
      if(cityModel != null)
      {
        for (int i = 0; i < cityModel.GuildhallModels.Length; i++)
        {
          if(guildhallUIUpgradeController.CheckIfGuildhallCanUpgrade(cityModel.GuildhallModels[i]))
          {
            this.CityUIView.GuildhallGroupUIView.guildhallPool[i].guildhallUpgradeButton.image.color = AVAILABLE_UPGRADE_BUTTON_COLOR;
          }
          else
          {
            this.CityUIView.GuildhallGroupUIView.guildhallPool[i].guildhallUpgradeButton.image.color = UNAVAILABLE_UPGRADE_BUTTON_COLOR;
          }
        }
      }
    }

    private void onCityUIViewClosed()
    {
      // Clears the pending eject, so a dialog answered after closing has no target.
      guildhallModel = null;
      RemoveListeners();
      new Commands.HideCityUICMD(this).Execute();

      if (ViewHidden != null)
      {
        ViewHidden(this);
      }
    }

    public void SetCityModelAndGuildhallAnchoredPositions(CityModel cityModel, Vector3[] guildhallAnchoredPositions)
    {
      this.cityModel = cityModel;
      this.guildhallAnchoredPositions = guildhallAnchoredPositions;
    }

    public void ShowView()
    {
      if (cityModel == null)
      {
        throw new System.Exception("CityModel must not be null when showing the CityUIView");
      }

      // The list is built before the view is activated. Listeners are attached after SetupViews,
      // so the pool entries exist when they are wired.
      BuildGuildianUIList();
      this.CityUIView.ShowView(cityModel, guildhallAnchoredPositions);
      SetupListeners();
      // Called with 0 only to paint the initial button colours, since the amount is not read.
      onCurrencyUpdated(0);

      if (ViewShown != null)
      {
        ViewShown(this);
      }

      if (RequestFocus != null)
      {
        RequestFocus(this, true);
      }
    }

    public void HideView()
    {
      // HideAll raises CityUIViewClosed, which runs onCityUIViewClosed (listener removal, the hide
      // command and ViewHidden) before cityModel is cleared and ViewHidden is raised here as well.
      this.CityUIView.HideAll();
      cityModel = null;
      if (ViewHidden != null)
      {
        ViewHidden(this);
      }
    }

    private void BuildGuildianUIList()
    {
      List<ItemModel> guildianItems = playerInventoryModel.GetAllItemsOfType<GuildianItemModel>();

      // With no guildian items, the method returns before touching the list or its handlers.
      if (guildianItems == null)
      {
        // Player doesn't have any guildians to place 
        Debug.LogWarning("Player doesn't have any guildians. Were first time user items added?");
        return;
      }

      // Sized to the item count, and filled grouped by the declaration order of GuildianType. For
      // example, if type A is declared before B, the items [B, A, B] come out as [A, B, B]. An
      // item whose type matches no enum value leaves a trailing slot null.
      GuildianItemModel[] guildianToBuildUIFor = new GuildianItemModel[guildianItems.Count];
      int arrayIterator = 0;

      foreach (GuildianType guildianType in Enum.GetValues(typeof(GuildianType)))
      {
        for (int j = 0; j < guildianItems.Count; j++)
        {
          GuildianItemModel guildianItemModel = guildianItems[j] as GuildianItemModel;

          if (guildianItemModel.GuildianType == guildianType)
          {
            guildianToBuildUIFor[arrayIterator] = guildianItemModel;
            arrayIterator++;
          }
        }
      }

      CityUIView.GuildianUISelectionList.SetupGuildianList(guildianToBuildUIFor, guildianTypeToSprite);

      

      for (int i = 0; i < CityUIView.GuildianUISelectionList.guildianList.Count; i++)
      {
        // Because of the HasListeners guard, rebuilding the list on every ShowView does not
        // subscribe OnGuildianSelected twice to the same row.
        if(!CityUIView.GuildianUISelectionList.guildianList[i].HasListeners())
        {
          CityUIView.GuildianUISelectionList.guildianList[i].onGuildianSelected += OnGuildianSelected;
        }
      }
    }

    public void SetupListeners()
    {
      // Removing before adding leaves exactly one subscription per pool entry, even when
      // SetupListeners runs repeatedly; removing a handler that is absent does nothing.
      for (int i = 0; i < this.CityUIView.GuildhallGroupUIView.guildhallPool.Count; i++)
      {
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].GuildhallSelected -= OnGuildhallSelected;
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].GuildhallUpgraded -= OnUpgradeGuildhallSelected;
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].onEjectGuildian -= OnEjectGuildianSelected;
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].GuildhallSelected += OnGuildhallSelected;
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].GuildhallUpgraded += OnUpgradeGuildhallSelected;
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].onEjectGuildian += OnEjectGuildianSelected;
      }
    }

    public void RemoveListeners()
    {
      for (int i = 0; i < this.CityUIView.GuildhallGroupUIView.guildhallPool.Count; i++)
      {
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].GuildhallSelected -= OnGuildhallSelected;
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].GuildhallUpgraded -= OnUpgradeGuildhallSelected;
        this.CityUIView.GuildhallGroupUIView.guildhallPool[i].onEjectGuildian -= OnEjectGuildianSelected;

      }

      // Also drops the selection and resets its tint, so the next show starts with no selection.
      if (guildianUIListItem != null)
      {
        guildianUIListItem.backgroundImage.color = Color.white;
        guildianUIListItem = null;
      }
    }

    public void OnGuildianSelected(GuildianUIListItem guildianUIListItem)
    {
      if(this.guildianUIListItem != null)
      {
        this.guildianUIListItem.backgroundImage.color = Color.white;
      }

      // Selecting the row that is already selected toggles it off and makes the guildhalls
      // non-interactable again; selecting any other row moves the selection and enables them.
      if(this.guildianUIListItem != guildianUIListItem)
      {
        this.guildianUIListItem = guildianUIListItem;
        this.guildianUIListItem.backgroundImage.color = SELECTED_GUILDIAN_COLOUR;
        this.CityUIView.GuildhallGroupUIView.SetInteractableGuildhalls(true);
      }
      else
      {
        this.guildianUIListItem = null;
        this.CityUIView.GuildhallGroupUIView.SetInteractableGuildhalls(false);
      }
    }

    public void OnGuildhallSelected(GuildhallModel guildhallModel)
    {
      // Relies on a row being selected, since guildianUIListItem is dereferenced. A guildhall that
      // already holds this same guildian model is left alone.
      if(guildhallModel.GuildianItemModel != guildianUIListItem.guildianItemModel)
      {
        if(guildhallModel.GuildianItemModel != null)
        {
          // An existing occupant is ejected first, so its equip count drops before the new model
          // is counted.
          EjectGuildian(guildhallModel);
        }

        guildianUIListItem.guildianItemModel.NumEquipped++;
        guildhallModel.GuildianItemModel = guildianUIListItem.guildianItemModel;
        // When UpdateGuildiansRemaining returns false, passing the same row back takes the
        // toggle-off path in OnGuildianSelected, which clears the selection and disables the
        // guildhalls.
        if(!guildianUIListItem.UpdateGuildiansRemaining())
        {
          OnGuildianSelected(guildianUIListItem);
        }
      }
    }

    public void OnUpgradeGuildhallSelected(GuildhallModel guildhallModel)
    {
      // The upgrade controller is filled with the guildhall before the panel is made visible.
      guildhallUIUpgradeController.ShowView(guildhallModel);
      CityUIView.ShowUpgradeUI();
    }

    private void OnEjectGuildianSelected(GuildhallModel guildhallModel)
    {
      // Nothing changes until the dialog is confirmed; rejecting only hides it.
      this.guildhallModel = guildhallModel;
      this.CityUIView.ShowConfirmRemoveScreen();
    }

    private void EjectGuildian(GuildhallModel guildhallModel)
    {
      // Requires an occupied guildhall. The count and the list row are updated before the
      // reference is cleared, because the row is found through the type of the model being
      // removed.
      guildhallModel.GuildianItemModel.NumEquipped--;
      CityUIView.GuildianUISelectionList.GetGuildianUIViewByType(guildhallModel.GuildianItemModel.GuildianType).UpdateGuildiansRemaining();
      guildhallModel.GuildianItemModel = null;

    }

    private void buildGuildianIconsDictionary()
    {
      foreach (GuildianType guildianType in Enum.GetValues(typeof(GuildianType)))
      {
        // The All value is skipped, so it never gets an icon.
        if (guildianType == GuildianType.All)
        {
        }
        else
        {
          // Every other type needs a texture at Cards/ImageTextures/ named after the enum value;
          // if Resources.Load finds none, reading its width throws.
          Texture2D guildianTexture = Resources.Load<Texture2D>("Cards/ImageTextures/" + guildianType.ToString());
          // The sprite covers the whole texture, with its pivot at the bottom-left, since new
          // Vector2() is (0, 0).
          Sprite guildianSprite = Sprite.Create(guildianTexture, new Rect(0, 0, guildianTexture.width, guildianTexture.height), new Vector2());
          guildianTypeToSprite.Add(guildianType, guildianSprite);
        }
      }
    }
  }
}

/*
 * Displays one guildhall's spawn turns and capacity and raises select, upgrade and eject events
 * that carry its bound model. SetupView can be called again on a pooled view, so it moves the
 * model subscriptions from the old model to the new one before refreshing the labels and
 * placement. The labels and eject button then update from model events.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using World.Zones.Guildhalls;
using Inventory.Guildians;

namespace UI.City
{
    public class GuildhallUIView : MonoBehaviour
    {
        /// <summary>
        /// Offset added to the y of every anchored position passed to SetupView.
        /// </summary>
        private const float ADJUST_UI_Y_VALUE = -150f;

        public Button guildhallUpgradeButton;

        [SerializeField] private TextMeshProUGUI spawnTime;
        [SerializeField] private TextMeshProUGUI maxGuildian;
        [SerializeField] private Button selectGuildhallButton;
        [SerializeField] private Button upgradeStatsButton;
        [SerializeField] private GameObject ejectGuildianButtonObject;

        private GuildhallModel guildhallModel;

        public event Action<GuildhallModel> GuildhallSelected;
        public event Action<GuildhallModel> GuildhallUpgraded;
        public event Action<GuildhallModel> onEjectGuildian;

        void Awake()
        {
            upgradeStatsButton.onClick.AddListener(onUpgradeGuildhallClicked);
            selectGuildhallButton.onClick.AddListener(OnGuildhallSelected);
        }

        public void SetupView(GuildhallModel guildhallModel, Vector3 anchoredPosition)
        {
            // Pooled views get rebound, so the old model's handlers are removed first; otherwise
            // the old model's events would keep rewriting this view's labels.
            if (this.guildhallModel != null)
            {
                this.guildhallModel.GuildianEquipped -= OnGuildianEquipped;
                this.guildhallModel.GuildianCleared -= OnGuildianCleared;
                this.guildhallModel.SpawnTimeUpdated -= UpdateSpawnTurnsText;
                this.guildhallModel.GuildhallCapacityUpdated -= UpdateCapacityText;
            }

            this.guildhallModel = guildhallModel;
            this.guildhallModel.GuildianEquipped += OnGuildianEquipped;
            this.guildhallModel.GuildianCleared += OnGuildianCleared;
            this.guildhallModel.SpawnTimeUpdated += UpdateSpawnTurnsText;
            // Each label is refreshed right after subscribing, so it shows the current value
            // without waiting for a change event.
            UpdateSpawnTurnsText();
            this.guildhallModel.GuildhallCapacityUpdated += UpdateCapacityText;
            UpdateCapacityText();
            // The eject button is visible only while a guildian is equipped, and the equip and
            // clear events keep it in sync afterward.
            ejectGuildianButtonObject.SetActive(!(this.guildhallModel.GuildianItemModel == null));

            // anchoredPosition is a Vector3 passed by value, so the caller's array is unchanged.
            // Example: a y of 200 becomes 50.
            anchoredPosition.y += ADJUST_UI_Y_VALUE;
            (transform as RectTransform).anchoredPosition = anchoredPosition;
        }

        private void UpdateSpawnTurnsText()
        {
            spawnTime.text = guildhallModel.SpawnTurns.ToString();
        }

        private void UpdateCapacityText()
        {
            maxGuildian.text = guildhallModel.CurrentCapacity.ToString();
        }

        private void OnGuildianCleared()
        {
            ejectGuildianButtonObject.SetActive(false);
        }
       
        private void OnGuildianEquipped(GuildianItemModel guildianItemModel)
        {
            ejectGuildianButtonObject.SetActive(true);
        }
        
        /// <summary>
        /// Each event forwards the bound model and does nothing when it has no subscribers.
        /// </summary>
        public void OnGuildhallSelected()
        {
            if (GuildhallSelected != null)
            {
                GuildhallSelected(this.guildhallModel);
            }
        }
        
        public void onUpgradeGuildhallClicked()
        {
            if (GuildhallUpgraded != null)
            {
                GuildhallUpgraded(this.guildhallModel);
            }
        }
        
        public void OnEjectGuildian()
        {
            if (onEjectGuildian != null)
            {
                onEjectGuildian(this.guildhallModel);
            }
        }

        /// <summary>
        /// Only the select button is toggled; the upgrade stats button keeps its state.
        /// </summary>
        public void SetButtonInteractable(bool interactable)
        {
            selectGuildhallButton.interactable = interactable;
        }
    }
}

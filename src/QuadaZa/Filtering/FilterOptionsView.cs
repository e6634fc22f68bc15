/*
 * Builds the filter dropdowns, text field and toggle in Awake and republishes their changes as
 * typed events; it does no filtering itself. The subtype dropdown offers an "all" entry plus the
 * numbers 1 to 39. The rarity and buff-effect dropdowns list the labels of their lookup tables and
 * map a selection back through the same table by label text. The hide-equipped toggle is saved in
 * PlayerPrefs as 1 or 0.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using Rarity;
using Inventory.Buffs;

namespace QuadaZa.Filtering
{
    /// <summary>
    /// Simple dropdown views, and other input controls, dispatching event following value changes. Leaves all filtering/does not
    /// check for visibility purposes to outside controller.
    /// </summary>
    public class FilterOptionsView : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key for the hide-equipped toggle.
        /// </summary>
        private const string PREFS_HIDE_EQUIPED_CARDS_SETTING = "HideEquippedCards";

        /// <summary>
        /// Total option count: the loop starts at 1, so the list holds index 0 for "all" plus the
        /// numbers 1 to 39.
        /// </summary>
        private const int MAX_BUFF_TARGET_SUB_TYPES = 40;

        private const string INDEX_0_BUFF_TARGET_SUB_TYPE_LABEL = "Node # (All)";           // To support non-numerical option for index = 0 (no filtering)

        [SerializeField]
        private TMP_Dropdown BuffTargetSubTypeDropDown;
        
        [SerializeField]
        private TMP_Dropdown RarityTypeDropDown;
        
        [SerializeField]
        private TMP_Dropdown BuffEffectTypeDropDown;

        [SerializeField]
        private InputField SubStringInput;

        [SerializeField]
        private Toggle HideEquippedCardsToggle;

        public event Action<BuffEffectType> BuffEffectChanged;

        public event Action<int> BuffTargetSubTypeChanged;

        public event Action<RarityType> RarityChanged;

        public event Action<string> SubStringChanged;


        public event Action<bool> HideEquippedCards;

        private void Awake()
        {
            BuffTargetSubTypeDropDown.ClearOptions();
            List<TMP_Dropdown.OptionData> buffTargetSubTypeOptions = new List<TMP_Dropdown.OptionData>();
            // Index 0 must be the "all" entry so that every later option's index equals its
            // subtype number.
            buffTargetSubTypeOptions.Add(new TMP_Dropdown.OptionData(INDEX_0_BUFF_TARGET_SUB_TYPE_LABEL));
            for (int i = 1; i < MAX_BUFF_TARGET_SUB_TYPES; ++i)
            {
                buffTargetSubTypeOptions.Add(new TMP_Dropdown.OptionData(i.ToString()));
            }
            BuffTargetSubTypeDropDown.AddOptions(buffTargetSubTypeOptions);
            BuffTargetSubTypeDropDown.onValueChanged.AddListener(onBuffTargetSubTypeChanged);

            RarityTypeDropDown.ClearOptions();
            List<TMP_Dropdown.OptionData> rarityTypeOptions = new List<TMP_Dropdown.OptionData>();
            // Option order follows the dictionary's enumeration; the handler maps a selection back
            // by label text, so the order does not affect which enum is chosen.
            foreach (KeyValuePair<string, RarityType> rarityEntry in RarityConstants.RARITY_LABEL_TO_ENUM)
            {
                rarityTypeOptions.Add(new TMP_Dropdown.OptionData(rarityEntry.Key));
            }
            RarityTypeDropDown.AddOptions(rarityTypeOptions);
            RarityTypeDropDown.onValueChanged.AddListener(onRarityChanged);

            BuffEffectTypeDropDown.ClearOptions();
            List<TMP_Dropdown.OptionData> buffEffectTypeOptions = new List<TMP_Dropdown.OptionData>();
            foreach (KeyValuePair<string, BuffEffectType> buffEffectEntry in BuffConstants.BUFF_EFFECT_LABEL_TO_ENUM_MAP)
            {
                buffEffectTypeOptions.Add(new TMP_Dropdown.OptionData(buffEffectEntry.Key));
            }
            BuffEffectTypeDropDown.AddOptions(buffEffectTypeOptions);
            BuffEffectTypeDropDown.onValueChanged.AddListener(onBuffEffectChanged);

            // Raised on every edit of the text, so the model is updated per keystroke.
            SubStringInput.onValueChanged.AddListener(onSubStringValueChanged);

            HideEquippedCardsToggle.onValueChanged.AddListener(HideEquippedCardsChanged);

            // The listener is added first, so restoring a saved true value fires
            // HideEquippedCardsChanged. With no subscribers yet, that only rewrites the pref. A
            // saved false matches the default and fires nothing.
            HideEquippedCardsToggle.isOn = PlayerPrefs.GetInt(PREFS_HIDE_EQUIPED_CARDS_SETTING, 0) == 1;
        }

        private void HideEquippedCardsChanged(bool hideEquippedCards)
        {
            if(HideEquippedCards != null)
            {
                HideEquippedCards.Invoke(hideEquippedCards);
            }

            // Saved even when no one is subscribed, so the setting survives across sessions.
            PlayerPrefs.SetInt(PREFS_HIDE_EQUIPED_CARDS_SETTING, hideEquippedCards ? 1 : 0);
        }

        public bool HideEquippedCardsState()
        {
            // Reads the toggle as it is now; this is the value the controller uses as the model's
            // starting state.
            return HideEquippedCardsToggle.isOn;
        }

        public void ToggleBuffTargetSubTypeDropDown(bool active)
        {
            BuffTargetSubTypeDropDown.gameObject.SetActive(active);
        }

        private void onBuffTargetSubTypeChanged(int selectedIndex)
        {
            if (BuffTargetSubTypeChanged != null)
            {
                // For buff target subtype dropdown (numerical options only) any index over 0 corresponds to a numericall subtype value of the index, otherwise
                // it's -1.
                BuffTargetSubTypeChanged.Invoke(selectedIndex == 0 ? -1 : selectedIndex);
            }
        }

        private void onRarityChanged(int selectedIndex)
        {
            if (RarityChanged != null)
            {
                // Looks up the enum through the clicked option's label, which is a key in the same
                // table the options were built from.
                RarityType rarityType = RarityConstants.RARITY_LABEL_TO_ENUM[RarityTypeDropDown.options[selectedIndex].text];
                RarityChanged.Invoke(rarityType);
            }
        }

        private void onBuffEffectChanged(int selectedIndex)
        {
            if (BuffEffectChanged != null)
            {
                // Same label-to-enum lookup as rarity, through the buff-effect table.
                BuffEffectType buffEffectType = BuffConstants.BUFF_EFFECT_LABEL_TO_ENUM_MAP[BuffEffectTypeDropDown.options[selectedIndex].text];
                BuffEffectChanged.Invoke(buffEffectType);
            }
        }

        private void onSubStringValueChanged(string value)
        {
            if (SubStringChanged != null)
            {
                SubStringChanged.Invoke(value);
            }
        }
    }
}

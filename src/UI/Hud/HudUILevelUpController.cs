/*
 * Keeps the HUD level labels and experience bar in step with the player level model, and shows the
 * level-up popup. Levels arrive zero-based and are shown one-based: zero-based 4 shows current "5"
 * and next "6", or "Max" at the model's top level. Each level change also refreshes the bar from
 * the model's normalized experience, as every experience update does.
 */
using Player;
using Sounds;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Hud
{
    public class HudUILevelUpController
    {
        private HudUILevelUpView hudUILevelUpView;
        private HudUIView hudUIView;
        private Player.PlayerModel playerModel;

        public HudUILevelUpController(HudUILevelUpView hudUILevelUpView, HudUIView hudUIView)
        {
            this.hudUILevelUpView = hudUILevelUpView;
            this.hudUIView = hudUIView;

            playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<Player.PlayerModel>();
            SetLevelText(playerModel.PlayerLevelModel.Level);
            playerModel.PlayerLevelModel.ExperienceAmountUpdated += onExperienceUpdated;
            playerModel.PlayerLevelModel.LevelUpdated += onLevelUpdated;
        }

        private void onLevelUpdated(double newZeroBasedLevel)
        {
            SetLevelText(newZeroBasedLevel);
            hudUILevelUpView.gameObject.SetActive(true);
            // The popup shows the same one-based number as the current-level label.
            hudUILevelUpView.newLevel.text = (newZeroBasedLevel + 1).ToString();
            SoundController.PlaySoundClip("Level Up");
        }

        private void SetLevelText(double newZeroBasedLevel)
        {
            hudUIView.currentLevel.text = (newZeroBasedLevel + 1).ToString();
            if (newZeroBasedLevel == playerModel.PlayerLevelModel.ZeroBasedMaximumPlayerLevel)
            {
                hudUIView.nextLevel.text = "Max";
            }
            else
            {
                hudUIView.nextLevel.text = (newZeroBasedLevel + 2).ToString();
            }
            // The argument is ignored; this call only refreshes the bar for the new level.
            onExperienceUpdated(0);
        }

        private void onExperienceUpdated(double newXP)
        {
            // The bar value comes from the model, not from newXP.
            hudUIView.ExperienceBar.value = playerModel.PlayerLevelModel.GetNormalizedExperienceForLevel();
        }
    }
}

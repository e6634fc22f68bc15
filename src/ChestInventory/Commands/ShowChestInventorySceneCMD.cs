/*
 * Loads the chest inventory scene additively and builds its controller once loading finishes.
 * Execute subscribes to the scene controller's load event before starting the async load. The
 * handler unsubscribes, switches to vault music and the vault sound group, and disables every
 * other enabled camera. It then finds the single ChestInventorySceneView, registers a new
 * ChestInventorySceneController in the dependency container and shows the player's chests before
 * invoking the optional completion callback.
 */
using System;
using System.Collections.Generic;
using AppSceneManagement;
using DIFramework;
using Sounds;
using UnityEngine;

namespace ChestInventory.Commands
{
    public class ShowChestInventorySceneCMD
    {
        private Action onCompleteHandler;
        private AppSceneController appSceneController;

        /// <summary>
        /// Holds the cameras this command turned off and is handed to the scene controller; cameras
        /// that were already disabled are not included.
        /// </summary>
        private List<Camera> disabledCameras;

        private const string CHEST_INVENTORY_CAM_NAME = "ChestInventoryCamera";

        public ShowChestInventorySceneCMD(Action onCompleteHandler = null)
        {
            this.onCompleteHandler = onCompleteHandler;

            appSceneController = AppContext.Instance.DependencyContainer.GetRegisteredInstance<AppSceneController>();
        }

        public void Execute()
        {
            appSceneController.AdditiveSceneLoaded += onAdditiveSceneLoaded;
            appSceneController.LoadSceneAdditiveAsync(AppScene.CHEST_INVENTORY);
        }

        private void onAdditiveSceneLoaded(AdditiveAppSceneRoot additiveAppSceneRoot)
        {
            // Unsubscribed first so later additive loads do not rerun this setup.
            appSceneController.AdditiveSceneLoaded -= onAdditiveSceneLoaded;

            SoundController.PlayVaultMusic();
            SoundController.ActivateSoundGroup(SoundGroup.Vault);

            setupCameras();

            ChestInventorySceneView[] chestInventorySceneView = GameObject.FindObjectsOfType<ChestInventorySceneView>();
            // Zero views and several views both throw, because the controller is built around
            // exactly one.
            if (chestInventorySceneView.Length != 1)
            {
                throw new Exception("ChestInventoryScene must contain ChestInventorySceneView GameObject.");
            }

            ChestInventorySceneController chestInventorySceneController = 
                new ChestInventorySceneController(chestInventorySceneView[0], disabledCameras);

            AppContext.Instance.DependencyContainer.RegisterInstance<ChestInventorySceneController>(chestInventorySceneController);
            chestInventorySceneController.ShowPlayerOwnedChestsByRarityType();

            if (onCompleteHandler != null)
            {
                onCompleteHandler();
            }
        }

        private void setupCameras()
        {
            //setup the camera
            Camera[] allCameras = GameObject.FindObjectsOfType<Camera>();
            disabledCameras = new List<Camera>();
            Camera chestInventoryCamera = null;
            for (int i = 0; i < allCameras.Length; i++)
            {
                // The chest camera is left unchanged and only recorded so its absence can be
                // reported.
                if (allCameras[i].name == CHEST_INVENTORY_CAM_NAME)
                {
                    chestInventoryCamera = allCameras[i];
                } else if (allCameras[i].name != CHEST_INVENTORY_CAM_NAME && allCameras[i].enabled)
                {
                    disabledCameras.Add(allCameras[i]);
                    allCameras[i].enabled = false;
                }
            }

            if (chestInventoryCamera == null)
            {
                // Thrown after the other cameras have already been disabled.
                throw new Exception("CardEquipment Additive Scene must have a camera named ChestInventoryCamera.");
            }
        }
    }
}

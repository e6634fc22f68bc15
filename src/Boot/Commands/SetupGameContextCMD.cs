/*
 * Builds the dependency container at boot. It chooses and initialises the platform, then creates
 * and registers the scene, update, UI, PlayFab service, analytics and pooling objects that other
 * code later resolves from the container. The order matters where one object feeds another: the
 * platform and the coroutine runner come first because the inventory service and the scene
 * controller take them as arguments. Exceptions are not caught here; BootSceneView catches them,
 * shows an error and skips the scene transition.
 */
using DIFramework;
using Net.Connection;
using Net.Services.Inventory;
using Platforms;
using CoRoutine;
using Net.Services.Player;
using Net.Services.SaveGame;
using Services.Equipment;
using Net.Services.Title;
using Net.Services.Account;
using AppSceneManagement;
using ClientVersion;
using GuildQuestAnalytics;
using UnityEngine;
using UpdateDispatch;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;
using Sounds;
using World.Zones.Enemies;
using World.Zones.Guildians;
using UI;

namespace Boot.Commands
{
    /// <summary>
    /// Setup game context cmd.
    /// </summary>
    public class SetupGameContextCMD
    {
        /// <summary>
        /// Environment chosen in BootSceneView; its ID seeds both the platform and the PlayFab
        /// connection, and its revision goes to the inventory service.
        /// </summary>
        GameServernENVDetails gameServerENVDetails;
        bool forceDevPlatform;
        string platformDataVersion;
        string playFabTitleVersion;

        /// <summary>
        /// Initializes a new instance of the game context cmd class.
        /// </summary>
        public SetupGameContextCMD(GameServernENVDetails gameServerENVDetails, bool forceDevPlatform, string platformDataVersion, string playFabTitleVersion)
        {
            this.gameServerENVDetails = gameServerENVDetails;
            this.forceDevPlatform = forceDevPlatform;
            this.platformDataVersion = platformDataVersion;
            this.playFabTitleVersion = playFabTitleVersion;
        }

        /// <summary>
        /// Execute this instance.
        /// </summary>
        public void Execute()
        {
            setupVsync();

            DependencyContainer dependencyContainer = AppContext.Instance.DependencyContainer;

            Platform platform = null;
            // In the editor the dev platform is always used; outside it, forceDevPlatform
            // overrides Helper.GetPlatform and logs a warning.
            if (Application.isEditor || forceDevPlatform)
            {
                if (forceDevPlatform)
                {
                    Debug.LogWarning("Forcing Platform to Dev");
                }
                
                platform = new PlatformDev();
            }
            else
            {
                platform = Helper.GetPlatform();
            }
            // The platform is initialised with the environment ID and data version before it is
            // registered.
            platform.Init(gameServerENVDetails.ID, platformDataVersion, null);
            
            dependencyContainer.RegisterInstance(platform);

            SoundController.OnLoadSoundSettings();
            
            // The shared coroutine runner is placed under AppContext, as the UpdateDispatcher
            // below is, and is passed to AppSceneController.
            CoRoutineRunner coroutineRunner = CoRoutineRunner.Instance;
            coroutineRunner.transform.SetParent(AppContext.Instance.transform, false);
            dependencyContainer.RegisterInstance<CoRoutineRunner>(coroutineRunner);

            // The scene controller starts from whichever scene is active at boot, looked up by its
            // name.
            AppScene currentScene = AppScene.GetAppSceneByName(SceneManager.GetActiveScene().name);
            dependencyContainer.RegisterInstance(new AppSceneController(currentScene, AppScene.TRANSITION, coroutineRunner));

            UpdateDispatcher updateDispatcher = new GameObject("UpdateDispatcher").AddComponent<UpdateDispatcher>();

            updateDispatcher.transform.SetParent(AppContext.Instance.transform, false);
            dependencyContainer.RegisterInstance(updateDispatcher);

            // UI Controller //
            dependencyContainer.RegisterInstance(new RootUIController());
            
            // NET SERVICES //
            PlayFabConnection playFabConnection = new PlayFabConnection(gameServerENVDetails.ID);
            // Every PlayFab-backed service shares this one connection, built from the environment
            // ID.
            dependencyContainer.RegisterInstance(new InventoryService(playFabConnection, gameServerENVDetails.CloudScriptRevision, platform, true));
            dependencyContainer.RegisterInstance(new PlayerService(playFabConnection));

            dependencyContainer.RegisterInstance(new SaveGameService(playFabConnection));
            dependencyContainer.RegisterInstance(new EquipmentService(playFabConnection));

            dependencyContainer.RegisterInstance(new PlayFabTitleService());
            dependencyContainer.RegisterInstance(new PlayFabTimeService());
            // This is the instance that LinkAccountToPlatformCMD resolves for its login and link
            // steps.
            dependencyContainer.RegisterInstance(new AccountLinkService(playFabConnection));

            dependencyContainer.RegisterInstance<ClientVersionController>(new ClientVersionController(playFabTitleVersion));

        
            dependencyContainer.RegisterInstance<AnalyticsController>(new AnalyticsController());
            dependencyContainer.RegisterInstance<GuildianZoneViewFactory>(new GuildianZoneViewFactory());
            dependencyContainer.RegisterInstance<GuildianZoneViewPoolCollection>(new GuildianZoneViewPoolCollection(AppContext.Instance.transform));
            dependencyContainer.RegisterInstance<GuildianZoneModelPool>(new GuildianZoneModelPool());
            dependencyContainer.RegisterInstance<GuildianZoneControllerPool>(new GuildianZoneControllerPool());

            dependencyContainer.RegisterInstance<EnemyZoneViewFactory>(new EnemyZoneViewFactory());
            dependencyContainer.RegisterInstance<EnemyZoneViewPoolCollection>(new EnemyZoneViewPoolCollection(AppContext.Instance.transform));

            // Only a Steam platform gets a single-session controller, and it is registered before
            // it starts listening.
            if (platform is PlatformSteam)
            {
                Account.ISingleSessionController platformSessionController = new Account.SteamSessionController();
                dependencyContainer.RegisterInstance<Account.ISingleSessionController>(platformSessionController);
                platformSessionController.ListenForPlayerDisconnected();
            }
        }

        void setupVsync()
        {
           // Reads the stored preference, defaulting to 1 when unset: any positive value sets one
           // vsync per frame, while 0 or a negative value disables it, so a stored 0 gives
           // vSyncCount 0.
           bool vsyncEnabled = PlayerPrefs.GetInt("vsync", 1) > 0;
           QualitySettings.vSyncCount = vsyncEnabled ? 1 : 0;
        }
    }
}

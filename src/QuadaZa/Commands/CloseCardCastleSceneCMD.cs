/*
 * Tears down the card castle scene. It re-enables the cameras the scene controller holds,
 * unregisters four controllers from the container, unloads the additive scene and swaps sound
 * groups.
 */
using AppSceneManagement;
using DIFramework;
using DG.Tweening;
using Inventory.BuffCards.Commands;
using Services.Equipment;
using Sounds;
using UI.World;
using QuadaZa.Collection;
using QuadaZa.Filtering;
using QuadaZa.Equipped;

namespace QuadaZa.Commands
{
    public class CloseCardCastleSceneCMD
    {
        private AppSceneController appSceneController;
        private CardCastleSceneController cardCastleSceneController;

        public CloseCardCastleSceneCMD()
        {
            appSceneController = AppContext.Instance.DependencyContainer.GetRegisteredInstance<AppSceneController>();
            cardCastleSceneController = AppContext.Instance.DependencyContainer.GetRegisteredInstance<CardCastleSceneController>();
        }

        public void Execute()
        {
            // DisabledCameras is read through the registered scene controller, so this loop must
            // run before that controller is unregistered below.
            for(int i = 0; i < cardCastleSceneController.DisabledCameras.Count; i++)
            {
                cardCastleSceneController.DisabledCameras[i].enabled = true;
            }
            
            DependencyContainer depContext = AppContext.Instance.DependencyContainer;
            depContext.UnregisterInstance<FilterOptionsController>();
            depContext.UnregisterInstance<EquippedBuffCardsController>();
            depContext.UnregisterInstance<BuffCardCollectionController>();
            depContext.UnregisterInstance<CardCastleSceneController>();

            appSceneController.UnloadAdditiveScene(AppScene.CARD_CASTLE);

            SoundController.DeactivateSoundGroup(SoundGroup.CardCastle);
            // Zone sounds resume unless a world map UI is both registered and visible.
            if (!AppContext.Container.HasRegisteredInstance<WorldMapUIController>() 
                || !AppContext.Container.GetRegisteredInstance<WorldMapUIController>().IsViewVisible)
            { 
                SoundController.ActivateSoundGroup(SoundGroup.Zone);
            }
        }
    }
}

/*
 * Builds the view for a buff card over several frames on the shared CoRoutineRunner, and Execute
 * returns at once. The coroutine loads a prefab chosen by the card's rarity, then parents,
 * positions and layers it and keeps it at zero scale for one frame. After that it fills in the
 * texts, shows the card and calls onCompleteHandler. Textures are loaded and applied two frames
 * after that call, so the handler gets a visible card that has no images yet.
 */
using System;
using UnityEngine;
using CoRoutine;

namespace Inventory.BuffCards.Commands
{
    public class SpawnBuffCardViewCMD
    {
        private BuffCardItemModel cardItemModel;
        private string cardEquipmentRenderLayerName;
        private float spawnedCardZDepth;
        private Transform parent;
        private Action<ItemCardView, BuffCardItemModel> onCompleteHandler;
        private CoRoutineRunner coRoutineRunner;

        public SpawnBuffCardViewCMD(BuffCardItemModel cardItemModel, string cardEquipmentRenderLayerName, float spawnedCardZDepth, 
            Transform parent, Action<ItemCardView, BuffCardItemModel> onCompleteHandler)
        {
            this.cardItemModel = cardItemModel;
            this.cardEquipmentRenderLayerName = cardEquipmentRenderLayerName;
            this.spawnedCardZDepth = spawnedCardZDepth;
            this.parent = parent;
            this.onCompleteHandler = onCompleteHandler;
            this.coRoutineRunner = DIFramework.AppContext.Instance.DependencyContainer.GetRegisteredInstance<CoRoutineRunner>();
        }

        public void Execute()
        {
            // Kick off coroutine to spawn card
            this.coRoutineRunner.StartCoroutine(spawnCard());
        }

        private System.Collections.IEnumerator spawnCard()
        {
            // Card is different based on rarity
            ItemCardView cardView = Resources.Load<ItemCardView>("Cards/Card" + this.cardItemModel.RarityType);
            ItemCardView cardViewInstance = ItemCardView.Instantiate(cardView);
            // Passing false keeps the prefab's local transform. The next lines then set the world
            // position, so the card sits at world (0, 0, spawnedCardZDepth) wherever the parent
            // is.
            cardViewInstance.transform.SetParent(this.parent, false);

            // Position at origin with zadjust
            Vector3 cardPosition = new Vector3(0f, 0f, this.spawnedCardZDepth);
            cardViewInstance.transform.position = cardPosition;

            // Apply Render Layer
            Utils.LayerUtils.SetLayerRecursively(cardViewInstance.gameObject, LayerMask.NameToLayer(this.cardEquipmentRenderLayerName));

            // Give the card's view the model instance data
            cardViewInstance.ID = this.cardItemModel.ID;
            cardViewInstance.InstanceID = this.cardItemModel.InstanceID;

            // Hide it while loading
            cardViewInstance.transform.localScale = Vector3.zero;

            // Wait a frame for model instance data syncying
            yield return null;

            // Update view from model
            cardViewInstance.SetTitle(this.cardItemModel.Name);
            cardViewInstance.SetDescription(this.cardItemModel.Description);
            cardViewInstance.SetTargetTypeText(this.cardItemModel.BuffModel.BuffTargetType.ToString());
            cardViewInstance.SetEffectTypeText(this.cardItemModel.BuffModel.BuffEffectType.ToString());

            // show it
            cardViewInstance.transform.localScale = Vector3.one;

            // Notify spawning complete
            this.onCompleteHandler(cardViewInstance, this.cardItemModel);

            // Wait a frame
            yield return null;

            // Both textures are looked up by names taken from the card model. Resources.Load
            // returns null for a missing asset, and both results are passed to
            // ApplyEffectsFromModel as they are.
            Texture2D imageTexture = Resources.Load<Texture2D>("Cards/ImageTextures/" + this.cardItemModel.CardImageName);
            Texture2D effectTexture = Resources.Load<Texture2D>("Cards/EffectTextures/" + this.cardItemModel.ImageEffectTextureName);

            // Wait a frame
            yield return null;

            cardViewInstance.ApplyEffectsFromModel(imageTexture, effectTexture, this.cardItemModel);
        }
    }
}

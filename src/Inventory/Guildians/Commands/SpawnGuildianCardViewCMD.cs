/*
 * Builds the view for a companion card over several frames on the shared CoRoutineRunner, in the
 * same order as the buff-card spawn. One prefab serves all companions; it is hidden at zero scale
 * for a frame, then given its title and description, shown, and passed to onCompleteHandler before
 * any texture loads. The image texture is chosen by companion type, the effect texture is always
 * the default one, and no target or effect type text is set.
 */
using System;
using Inventory.BuffCards;

using UnityEngine;
using CoRoutine;

namespace Inventory.Guildians.Commands
{
    public class SpawnGuildianCardViewCMD
    {
        private const string GUILDIAN_CARD_SUFFIX = "Guildian";

        private GuildianItemModel guildianItemModel;
        private string cardEquipmentRenderLayerName;
        private float spawnedCardZDepth;
        private Transform parent;
        private Action<ItemCardView, ItemModel> onCompleteHandler;
        private CoRoutineRunner coRoutineRunner;

        public SpawnGuildianCardViewCMD(GuildianItemModel guildianItemModel, string cardEquipmentRenderLayerName, float spawnedCardZDepth,
            Transform parent, Action<ItemCardView, ItemModel> onCompleteHandler)
        {
            this.guildianItemModel = guildianItemModel;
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
            ItemCardView cardView = Resources.Load<ItemCardView>("Cards/CardGuildian");
            ItemCardView cardViewInstance = ItemCardView.Instantiate(cardView);
            cardViewInstance.transform.SetParent(this.parent, false);

            // Position at origin with zadjust
            Vector3 cardPosition = new Vector3(0f, 0f, this.spawnedCardZDepth);
            // This sets the world position after parenting with worldPositionStays false, so the
            // card sits at world (0, 0, spawnedCardZDepth) wherever the parent is.
            cardViewInstance.transform.position = cardPosition;

            // Apply Render Layer
            Utils.LayerUtils.SetLayerRecursively(cardViewInstance.gameObject, LayerMask.NameToLayer(this.cardEquipmentRenderLayerName));

            // Give the card's view the model instance data
            cardViewInstance.ID = this.guildianItemModel.ID;
            cardViewInstance.InstanceID = this.guildianItemModel.InstanceID;

            // Hide it while loading
            cardViewInstance.transform.localScale = Vector3.zero;

            // Wait a frame for model instance data syncying
            yield return null;

            // Update view from model
            cardViewInstance.SetTitle(this.guildianItemModel.Name);
            cardViewInstance.SetDescription(this.guildianItemModel.Description);

            // show it
            cardViewInstance.transform.localScale = Vector3.one;

            // Notify spawning complete
            this.onCompleteHandler(cardViewInstance, this.guildianItemModel);

            // Wait a frame
            yield return null;

            // The image path ends with the name of the GuildianType enum value, so each type needs
            // a matching texture under Resources; a missing texture loads as null.
            Texture2D imageTexture = Resources.Load<Texture2D>("Cards/ImageTextures/" + this.guildianItemModel.GuildianType.ToString());
            Texture2D effectTexture = Resources.Load<Texture2D>("Cards/EffectTextures/DefaultEffect");

            // Wait a frame
            yield return null;

            // Uses the overload without a model argument, so, unlike buff cards, no item model is
            // handed to the view here.
            cardViewInstance.ApplyEffectsFromModel(
                imageTexture, 
                effectTexture);
        }
    }
}

/*
 * Keeps each guildian's buffed stats current by recomputing its attack, explore and ability
 * amounts from the player's level and the active buffs. A level change, or any buff being applied
 * or removed, recomputes every guildian in the inventory and then raises UpdateStatsComplete. A
 * guildian added for the first time, with a stack count of 1, is computed on its own and does not
 * raise that event. Each stat starts from the model's leveled base value and is passed to the buff
 * query controller with a query for buffs that target that guildian type and effect.
 */
using System;
using System.Collections.Generic;
using DIFramework;
using Inventory.Buffs;
using Inventory.BuffCards;
using Player;

namespace Inventory.Guildians
{
    public class GuildianItemStatsUpdateController
    {
        public event Action UpdateStatsComplete;

        private BuffQueryController buffQueryController;
        private PlayerModel playerModel;

        public GuildianItemStatsUpdateController()
        {
            buffQueryController = AppContext.Container.GetRegisteredInstance<BuffQueryController>();
            playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
            // Needs BuffQueryController and PlayerModel registered. Buff apply and buff remove
            // share one handler, since either one calls for a full recompute.
            playerModel.PlayerLevelModel.LevelUpdated += onPlayerLevelUpdated;
            playerModel.ActiveItemBuffsCollection.BuffApplied += onBuffsUpdated;
            playerModel.ActiveItemBuffsCollection.BuffRemoved += onBuffsUpdated;
            playerModel.InventoryModel.ItemAdded += onItemAdded;
        }

        private void onPlayerLevelUpdated(double newLevel)
        {
            UpdateBuffsForAllGuildianItemModels();
        }

        private void onBuffsUpdated(BuffModel buffModel)
        {
            UpdateBuffsForAllGuildianItemModels();
        }

        private void onItemAdded(ItemModel itemModel)
        {
            GuildianItemModel guildianItemModel = itemModel as GuildianItemModel;
            // Later adds, with a count above 1, skip the recompute; that model's stats were set on
            // its first add or by a later full recompute.
            if (guildianItemModel != null && guildianItemModel.StackedCount == 1)
            {
                updateGuildianStats(guildianItemModel);
            }
        }

        public void UpdateBuffsForAllGuildianItemModels()
        {
            List<ItemModel> guildianItemModels = playerModel.InventoryModel.GetAllItemsOfType<GuildianItemModel>();
            // When the lookup returns null, nothing is updated and UpdateStatsComplete is not
            // raised.
            if (guildianItemModels != null)
            {
                for (int i = 0; i < guildianItemModels.Count; i++)
                {
                    GuildianItemModel guildianItemModel = guildianItemModels[i] as GuildianItemModel;
                    updateGuildianStats(guildianItemModel);
                }
                if (UpdateStatsComplete != null) UpdateStatsComplete();
            }
        }

        private void updateGuildianStats(GuildianItemModel guildianItemModel)
        {
            BuffsQuery attackQuery = new BuffsQuery();
            attackQuery.AddCondition(BuffTargetType.GuildianType, BuffEffectType.Attack, guildianItemModel.GuildianType);
            // The whole query result is kept on the model for attack and explore, while the
            // ability below keeps only BaseAndBuffsTotal.
            guildianItemModel.AttackBuffQueryResult = buffQueryController.GetBonusAmountFromAllBuffs(guildianItemModel.GetLeveledAttack(playerModel.PlayerLevelModel.Level), attackQuery);

            BuffsQuery exploreQuery = new BuffsQuery();
            exploreQuery.AddCondition(BuffTargetType.GuildianType, BuffEffectType.Explore, guildianItemModel.GuildianType);
            guildianItemModel.ExploreBuffQueryResult = buffQueryController.GetBonusAmountFromAllBuffs(guildianItemModel.GetLeveledExplore(playerModel.PlayerLevelModel.Level), exploreQuery);

            // Abilities are optional; a guildian without one gets only attack and explore.
            if(guildianItemModel.GuildianAbility != null)
            {
                updateAbility(guildianItemModel);
            }
        }

        private void updateAbility(GuildianItemModel guildianItemModel)
        {
            // With the Default effect type, no buff query is made, and the ability gets its
            // leveled amount unchanged.
            if(guildianItemModel.GuildianAbility.BuffEffectType != BuffEffectType.Default)
            {
                BuffsQuery query = new BuffsQuery();
                query.AddCondition(BuffTargetType.GuildianType, guildianItemModel.GuildianAbility.BuffEffectType, guildianItemModel.GuildianType);
                BuffQueryResult buffResult = buffQueryController.GetBonusAmountFromAllBuffs(guildianItemModel.GuildianAbility.GetLeveledAmount(playerModel.PlayerLevelModel.Level), query);
                guildianItemModel.GuildianAbility.BuffedAndLeveledAmount = buffResult.BaseAndBuffsTotal;
            }
            else
            {
                guildianItemModel.GuildianAbility.BuffedAndLeveledAmount = guildianItemModel.GuildianAbility.GetLeveledAmount(playerModel.PlayerLevelModel.Level);
            }
        }
    }
}

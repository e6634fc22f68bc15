/*
 * Holds one guildian's zone data: its item stats, the walk action and the current action, the
 * previous and next destinations, and the damage taken so far. Damage and healing change only the
 * running damage total. Each call turns that total into a 0..1 health fraction against hit points
 * scaled by player level. Reset returns the model to a blank state for pooling.
 */
using Utils;
using Inventory.Guildians;
using TurnBased;

namespace World.Zones.Guildians
{

    public class GuildianZoneModel
    {

        public GuildianItemModel GuildianItemModel;

        public TurnBasedAction WalkTurnAction;

        public TurnBasedAction CurrentTurnAction;

        public GuildianDestination PreviousDestination;
        public GuildianDestination NextDestination;

        private double damageApplied;

        /// <summary>
        /// Defaults to 3 walk turns; the pool also passes 3.
        /// </summary>
        public GuildianZoneModel(int walkTurns = 3)
        {
            WalkTurnAction      = new TurnBasedAction("walk", walkTurns);
            PreviousDestination = new GuildianDestination();
            NextDestination     = new GuildianDestination();
        }

        /// <summary>
        /// Changes only the total; turns already elapsed are kept.
        /// </summary>
        public void SetWalkingTurns(int turns)
        {
            WalkTurnAction.TotalTurnsToComplete = turns;
        }

        public double GetTotalAttack() {
            return GuildianItemModel.AttackBuffQueryResult.BaseAndBuffsTotal;
        }

        public double GetTotalExplore() {
            return GuildianItemModel.ExploreBuffQueryResult.BaseAndBuffsTotal;
        }

        /// <summary>
        /// Applies damage to this model's and returns the new normalized health
        /// value (0.0-1.0) after accounting for the guildian's defense and hitpoints.
        /// </summary>
        public float ApplyDamageAndGetNormalizedHealth(double damage, int playerLevel)
        {
            // e.g. Defense 5, DefenseLevelScale 0.5 and level 10 give 10, so a hit of 14 deals 4
            // and a hit of 8 is raised to the minimum of 1.
            double adjustedDefense = GuildianItemModel.Defense + (playerLevel * GuildianItemModel.DefenseLevelScale);

            double damageGiven = damage - adjustedDefense;

            // Players always deal a minimum of 1 damage.
            if (damageGiven < 1)
            {
                damageGiven = 1;
            }

            damageApplied += damageGiven;

            // e.g. HitPoints 100, HitPointsLevelScale 2 and level 10 give 120; 30 accumulated
            // damage then returns 1 - 30/120 = 0.75.
            double adjustedHp = GuildianItemModel.HitPoints + (playerLevel * GuildianItemModel.HitPointsLevelScale);

            if (damageApplied >= adjustedHp)
            {
                return 0;
            }

            if (damageApplied == 0)
            {
                return 1;
            }

            return (float) (1d - (damageApplied / adjustedHp));
        }

        /// <summary>
        /// Applies healing to this model's and returns the new normalized health value
        /// (0.0-1.0) after accounting for the guildian's hitpoints.
        /// </summary>
        public float ApplyHealingAndGetNormalizedHealth(double healAmount, int playerLevel)
        {
            // Overhealing clears all damage and returns full health, e.g. 50 healing against 30
            // damage.
            if (healAmount >= damageApplied)
            {
                damageApplied = 0;

                return 1f;
            }

            // The fraction uses the player level at the time of healing, so the same damage total
            // can map to different fractions at different levels.
            damageApplied -= healAmount;
            double adjustedHp = GuildianItemModel.HitPoints + (playerLevel * GuildianItemModel.HitPointsLevelScale);

            return (float) (1d - (damageApplied / adjustedHp));
        }

        /// <summary>
        /// The destination objects are cleared in place rather than replaced, so existing
        /// references to them stay attached to this model.
        /// </summary>
        public void Reset()
        {
            WalkTurnAction.Reset();
            CurrentTurnAction       = null;
            PreviousDestination.Clear();
            NextDestination.Clear();
            GuildianItemModel        = null;
            damageApplied           = 0;
        }

    }
}

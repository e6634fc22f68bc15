/*
 * Holds a buff's data and the ways to copy and serialize it: two clone methods build new models,
 * one copies into the current model, and string conversion goes through BuffModelSerializer. Each
 * copy path clones BuffCondition, so the copy and its source never share one condition object.
 */
using UnityEngine;

namespace Inventory.Buffs
{
    public partial class BuffModel
    {
        public string InstanceID;
        public string ItemID;
        public float Amount;
        public float Scaling;
        public BuffCondition BuffCondition;
        public string GroupID;

        public BuffModel ()
        {
            // A new model starts with a condition of its own, so it has one to clone.
            BuffCondition = new BuffCondition();
        }

        /// <summary>
        /// No InstanceID.  Don't Bookmark because its not serializable.
        /// </summary>
        /// <returns></returns>
        public BuffModel Clone ()
        {
            BuffModel clone = new BuffModel();
            clone.ItemID = ItemID;
            clone.Amount = Amount;
            clone.Scaling = Scaling;
            clone.BuffEffectType = BuffEffectType;
            clone.BuffCondition = BuffCondition.Clone();
            clone.GroupID = GroupID;
            return clone;
        }

        //Essentially a copy of Clone() but with InstanceID copied as well
        public BuffModel CloneWithExistingInstanceID()
        {
            BuffModel clone = new BuffModel();
            clone.InstanceID = InstanceID;
            clone.ItemID = ItemID;
            clone.Amount = Amount;
            clone.Scaling = Scaling;
            clone.BuffEffectType = BuffEffectType;
            clone.BuffCondition = BuffCondition.Clone();
            clone.GroupID = GroupID;
            return clone;
        }

        /// <summary>
        /// Overwrites every field of this model with buffModel's, InstanceID included, and returns
        /// this so calls can chain; buffModel and its BuffCondition must be non-null.
        /// </summary>
        public BuffModel CopyBuffModel(BuffModel buffModel)
        {
            InstanceID = buffModel.InstanceID;
            ItemID = buffModel.ItemID;
            Amount = buffModel.Amount;
            Scaling = buffModel.Scaling;
            BuffEffectType = buffModel.BuffEffectType;
            BuffCondition = buffModel.BuffCondition.Clone();
            GroupID = buffModel.GroupID;

            return this;
        }

        public virtual string ToData()
        {
            // The string format is decided by BuffModelSerializer; subclasses may override both
            // directions.
            return BuffModelSerializer.ToData(this);
        }

        public virtual void SetData(string data)
        {
            BuffModelSerializer.SetData(data, this);
        }
    }
}

using System;

namespace Inventory.Buffs
{
    [Serializable]
    public class BuffCondition
    {
        public BuffCondition Clone()
        {
            return (BuffCondition)MemberwiseClone();
        }
    }
}

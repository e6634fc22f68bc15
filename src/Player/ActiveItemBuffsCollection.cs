namespace Player {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Inventory;
	using Inventory.Buffs;
	using Inventory.Guildians;
	using Net.Services.Player;
	using Net.Services.Inventory;
	using DIFramework;
	using Net.Services;
	using World.Zones.Quests;
	using Tutorial;

	public class ActiveItemBuffsCollection {
		private Dictionary<string, BuffModel> itemModelIDToBuffModel = new Dictionary<string, BuffModel> (); // Maps ItemModelID -> BuffModel
		private Dictionary<BuffTargetType, List<BuffModel>> targetTypeToBuffModelsList = new Dictionary<BuffTargetType, List<BuffModel>> (); // Maps BuffTargetType -> BuffModel list for faster lookup
		private Dictionary<BuffEffectType, List<BuffModel>> effectTypeToBuffModelsList = new Dictionary<BuffEffectType, List<BuffModel>> (); // Maps BuffEffectType -> BuffModel list for faster lookup
		private List<string> staleIDs = new List<string>(); // Used internally when compating out expired buffs


		public event Action<BuffModel> BuffApplied; // Notifies when a buff is applied
		public event Action<BuffModel> BuffRemoved; // Notifies when a buff is removed

		/**
		 *	Applies a buff from an ItemModel.  The item model needs to contain a non-null buff reference, and the ItemModelID must not already be active in collection.
		 */
		public void ApplyBuffFromItem (ItemModel itemModel) {
			if (itemModel.BuffModel == null) {
				throw new Exception ("ItemModel with ID " + itemModel.ID + " doesn't contain a buff.");
			}

			if (itemModelIDToBuffModel.ContainsKey (itemModel.ID)) {
				UnityEngine.Debug.LogWarning ("Buff from ItemID " + itemModel.ID + " is already applied.  Ignoring.");
				return;
			}

			uint currentTimeStamp = (uint)(DateTime.Now.Ticks / 10000000L);

			// if the item has an expiry time set, and it has already expired, do not apply buff
			if (itemModel.PurchaseExpirySec != 0 && currentTimeStamp >= itemModel.PurchaseExpirySec) {
				UnityEngine.Debug.LogWarning ("ItemModel " + itemModel.ID + " purchase has expired. Ignoring Buffs.");
				return;
			}

			// calculate the buff expiry time, which is now + buffduration
			uint expiryTime = (uint)((itemModel.BuffModel.BuffDurationSec == 0) ? 0 : (currentTimeStamp + itemModel.BuffModel.BuffDurationSec));

			// if the item purchase expiry is acculmulative, in addition to buff durations, don't set the buff expiry to anything after the purchase is expired (extended purchasing)
			if (itemModel.PurchaseExpirySec != 0) {
				if (expiryTime == 0 || (itemModel.PurchaseExpirySec < expiryTime)) {
					expiryTime = itemModel.PurchaseExpirySec;
				}
			}

			itemModel.BuffModel.Activate (currentTimeStamp, expiryTime);
			itemModelIDToBuffModel.Add (itemModel.ID, itemModel.BuffModel);
			itemModel.BuffModel.IsEquipped = true;

			List<BuffModel> buffTargetTypeList = null;
			if (targetTypeToBuffModelsList.ContainsKey (itemModel.BuffModel.BuffTargetType)) {
				buffTargetTypeList = targetTypeToBuffModelsList[itemModel.BuffModel.BuffTargetType];
			} else {
				buffTargetTypeList = new List<BuffModel>();
				targetTypeToBuffModelsList.Add (itemModel.BuffModel.BuffTargetType, buffTargetTypeList);
			}
			buffTargetTypeList.Add (itemModel.BuffModel);

			List<BuffModel> buffEffectTypeList = null;
			if (effectTypeToBuffModelsList.ContainsKey (itemModel.BuffModel.BuffEffectType)) {
				buffEffectTypeList = effectTypeToBuffModelsList[itemModel.BuffModel.BuffEffectType];
			} else {
				buffEffectTypeList = new List<BuffModel>();
				effectTypeToBuffModelsList.Add (itemModel.BuffModel.BuffEffectType, buffEffectTypeList);
			}
			buffEffectTypeList.Add (itemModel.BuffModel);

			if (BuffApplied != null) {
				BuffApplied (itemModel.BuffModel);
			}
		}


		/**
		 *	Removes an active buff keyed by ItemModelID from the collection.  Logs a warning if the ItemModelID doesn't exist in collection.
		 */
		public void RemoveBuffByItemID (string itemID) {
			if (!itemModelIDToBuffModel.ContainsKey(itemID)) {
				UnityEngine.Debug.LogWarning ("ActiveItemBuffsCollection doesn't contain a buff for itemID: " + itemID);
				return;
			}

			BuffModel buffModel = itemModelIDToBuffModel[itemID];

			buffModel.IsEquipped = false;

			itemModelIDToBuffModel.Remove (itemID);
			targetTypeToBuffModelsList[buffModel.BuffTargetType].Remove (buffModel);
			effectTypeToBuffModelsList[buffModel.BuffEffectType].Remove (buffModel);

			if (BuffRemoved != null) {
				BuffRemoved (buffModel);
			}
		}


		/**
		 *	Returns a list of active BuffModel whose BuffTargetType matches the input value.
		 */
		public List<BuffModel> GetBuffModelsByTargetType (BuffTargetType buffTargetType) {
			RemoveExpired();

			return (targetTypeToBuffModelsList.ContainsKey (buffTargetType)) ? targetTypeToBuffModelsList[buffTargetType] : new List<BuffModel>();
		}


		/**
		 *	Returns a list of active BuffModel whose BuffEffectType matches the input value.
		 */
		public List<BuffModel> GetBuffModelsByEffectType (BuffEffectType buffEffectType) {
			RemoveExpired();

			return (effectTypeToBuffModelsList.ContainsKey (buffEffectType)) ? effectTypeToBuffModelsList[buffEffectType] : new List<BuffModel>();
		}


		/**
		 *	Returns a list of active BuffModel whose BuffTargetType and BuffEffectType both match the input values.
		 */
		public List<BuffModel> GetBuffModelsByTargetThenEffect (BuffTargetType buffTargetType, BuffEffectType buffEffectType) {
			RemoveExpired();

			if (!targetTypeToBuffModelsList.ContainsKey (buffTargetType)) {
				return new List<BuffModel>();
			}

			List<BuffModel> targetTypeList = targetTypeToBuffModelsList[buffTargetType];
			List<BuffModel> output = new List<BuffModel>();
			for (int i = 0; i < targetTypeList.Count; i++) {
				if (targetTypeList[i].BuffEffectType == buffEffectType) {
					output.Add (targetTypeList[i]);
				}
			}

			return output;
		}


		/**
		 *	Searches internal collections, removing active buffs that have expired.
		 */
		public void RemoveExpired () {
			foreach (KeyValuePair<string, BuffModel> kv in itemModelIDToBuffModel) {
				if (!kv.Value.IsActive()) {
					staleIDs.Add (kv.Key);
				}
			}

			if (staleIDs.Count > 0) {
				for (int i = 0; i < staleIDs.Count; i++) {
					RemoveBuffByItemID (staleIDs[i]);
				}
				staleIDs.Clear();
			}
		}
	}
}

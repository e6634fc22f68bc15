// The ChestInventory and CardCastle scenes as the host builds them: the additive scene root, the
// cameras the code finds by name, the scene views and the templates they clone.
using AppSceneManagement;
using ChestInventory;
using QuadaZa;
using QuadaZa.Collection;
using QuadaZa.Equipped;
using QuadaZa.Filtering;
using QuadaZa.SlotCategories;
using TMPro;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		static readonly string[] SlotCategories = { "Guildians", "Quests", "Nodes" };

		static void RegisterVaultAndCastle()
		{
			SceneManager.Register("ChestInventory", () =>
			{
				new GameObject("AdditiveAppSceneRoot").AddComponent<AdditiveAppSceneRoot>();
				ChestInventorySceneView view = new GameObject("ChestInventorySceneView").AddComponent<ChestInventorySceneView>();
				view.CameraJumpTweenDestinations = new[] { view.RewardsRevealedDestination };
				Field<Transform>(view, "CameraJumpTweenStart").position = new Vector3(0f, 5f, -15f);
				Field<Transform>(view, "CameraJumpTweenStartMultiRow").position = new Vector3(0f, 8f, -20f);
				view.RewardsRevealedDestination.position = new Vector3(0f, 0f, -10f);
				ChestInventoryView chest = new GameObject("ChestInventoryView").AddComponent<ChestInventoryView>();
				chest.transform.SetParent(view.transform, false);
				TutorialButton(chest.Button, TutorialStep.OPEN_CHEST_5);
				RewardView reward = new GameObject("RewardView").AddComponent<RewardView>();
				reward.transform.SetParent(view.RewardsGridView.transform, false);
				Field<Component>(reward, "DuplicateGoldText").transform.SetParent(Field<Transform>(reward, "DuplicateTextContainer"), false);
			});
			SceneManager.Register("CardCastle", () =>
			{
				new GameObject("AdditiveAppSceneRoot").AddComponent<AdditiveAppSceneRoot>();
				new GameObject("CardEquipmentCamera").AddComponent<Camera>();
				new GameObject("CardEquipmentCamera3D").AddComponent<Camera>();
				CardCastleSceneView castle = new GameObject("CardCastleSceneView").AddComponent<CardCastleSceneView>();
				TutorialButton(Field<Button>(castle, "CloseButton"), TutorialStep.CLOSE_CARD_CASTLE_8);

				Transform categories = new GameObject("BuffSlotCategoriesView").AddComponent<BuffSlotCategoriesView>().transform;
				foreach (string category in SlotCategories)
				{
					BuffSlotCategoryView categoryView = new GameObject(category + "Category").AddComponent<BuffSlotCategoryView>();
					categoryView.transform.SetParent(categories, false);
					categoryView.SlotCategoryModel = Resources.Load<SlotCategoryModel>("SlotCategories/" + category);
				}
				categories.GetChild(0).GetComponent<Toggle>().isOn = true;

				// The first category uses no sub-types, so the scene starts with their dropdown hidden.
				FilterOptionsView filter = new GameObject("FilterOptionsView").AddComponent<FilterOptionsView>();
				Field<TMP_Dropdown>(filter, "BuffTargetSubTypeDropDown").gameObject.SetActive(false);

				// Cards are dragged rightwards out of the collection onto the slots of the equipped page.
				BuffCardCollectionView collection = new GameObject("BuffCardCollectionView").AddComponent<BuffCardCollectionView>();
				collection.transform.position = new Vector3(200f, 500f, 0f);
				Field<Component>(Field<BuffCardListEntryView>(collection, "FirstCardListEntryViewInstance"), "BuffCardCollectionSpawnArea").gameObject.AddComponent<RectTransform>();

				EquippedBuffCardsView equipped = new GameObject("EquippedBuffCardsView").AddComponent<EquippedBuffCardsView>();
				equipped.transform.position = new Vector3(1200f, 500f, 0f);
				BuffCardSlotView slot = Field<BuffCardSlotView>(Field<BuffCardSlotGroupView>(equipped, "FirstCardGroupViewInstance"), "FirstCardSlotViewInstance");
				Field<Component>(slot, "CardSlotEquipArea").gameObject.AddComponent<RectTransform>();
			});
		}
	}
}

/*
 * Routes guildians between this city, its guildhalls and its ordered list of quest nodes. The Add
 * methods register guildhalls and quest nodes and subscribe to their spawn and quest-completed
 * events. Each spawned guildian is first sent to the city. After every finished walk,
 * onGuildianWalkCompleted reads the guildian's previous and next destination types to pick the
 * next leg. Quest nodes are visited in list order, and a guildian turns back to the city when its
 * node is the last one, the next node has no quest, or the quest was destroyed. Assigning
 * CityZoneView wires or unwires button listeners and refreshes the city mesh.
 */
using World.Commands;
using World.Zones.Guildians;
using World.Zones.Guildhalls;
using World.Zones.Quests;
using UI.Commands;
using UnityEngine;

namespace World.Zones.Cities 
{
	public class CityController : IGuildianDestinationProvider
	{

		public string ID;
		public CityModel cityModel;

			/// <summary>
			/// Stays null until the CityZoneView setter assigns a view; both the mesh refresh and
			/// GetGuildianDestination check for null.
			/// </summary>
			private CityZoneView cityZoneView;
			private System.Collections.Generic.List<GuildhallController> guildhallControllers
				= new System.Collections.Generic.List<GuildhallController>();
			/// <summary>
			/// The list order is the walking route: a guildian on the node at index i moves on to
			/// index i + 1, and index 0 is the first stop after the city.
			/// </summary>
			private System.Collections.Generic.List<QuestNodeController> questNodeControllers
				= new System.Collections.Generic.List<QuestNodeController>();

		public CityController(CityModel cityModel)
		{
			this.cityModel = cityModel;
			ID = cityModel.ID;
		}

		public int NumGuildhallControllers
		{
			get { return guildhallControllers.Count; }
		}

		public int NumQuestNodeControllers
		{
			get { return questNodeControllers.Count; }
		}

			public CityZoneView CityZoneView
			{
				set
				{
					// Reassigning the current view returns here, so listeners are never added
					// twice. It also means clearing an already-null view stops here, so the
					// removal branch always has a non-null view.
					if (value == cityZoneView)
					{
						return;
					}

					if (value == null)
					{
						// Clears every listener on the city button, while each guildhall button
						// loses only this controller's handler.
						cityZoneView.CityUIButton.onClick.RemoveAllListeners();

						for (int i = 0; i < cityZoneView.GuildhallZoneViews.Length; i++)
						{
							cityZoneView.GuildhallZoneViews[i].GuildhallUIButton.onClick.RemoveListener(onCityUIButtonClicked);
						}
					}
					else
					{
						value.CityUIButton.onClick.AddListener(onCityUIButtonClicked);

						for (int i = 0; i < value.GuildhallZoneViews.Length; i++)
						{
							value.GuildhallZoneViews[i].GuildhallUIButton.onClick.AddListener(onCityUIButtonClicked);
						}
					}

					cityZoneView = value;
					// Runs on both assign and clear; updateAndShowCityMesh does nothing when the
					// view is null.
					updateAndShowCityMesh();
				}
				get { return cityZoneView; }
			}

			private void updateAndShowCityMesh()
			{
				if (cityZoneView != null)
				{
					new SetCityMeshCMD(cityZoneView).Execute();
				}
			}

			public void AddGuildhallController(GuildhallController guildhallController)
			{
				guildhallControllers.Add(guildhallController);
				// Every guildian this guildhall spawns is passed to onGuildianSpawned.
				guildhallController.GuildianSpawned += onGuildianSpawned;
			}

			public GuildhallController GetGuildhallController(int index)
			{
				return guildhallControllers[index];
			}

			public void AddQuestNodeController(QuestNodeController questNodeController)
			{
				questNodeControllers.Add(questNodeController);
				questNodeController.QuestCompleted += onQuestCompleted;
			}

			public QuestNodeController GetQuestNodeController(int index)
			{
				return questNodeControllers[index];
			}

			private void onGuildianSpawned(GuildianZoneController guildianZoneController)
			{
				// Removing before adding keeps exactly one subscription even if the same guildian
				// controller is reported as spawned more than once.
				guildianZoneController.Despawned -= onGuildianDesapwned;
				guildianZoneController.Despawned += onGuildianDesapwned;

				guildianZoneController.TurnActionCompleted -= onGuildianWalkCompleted;
				guildianZoneController.TurnActionCompleted += onGuildianWalkCompleted;

				// The first leg after spawning always targets the city.
				guildianZoneController.GuildianZoneModel.NextDestination.SetToCity(this);
				guildianZoneController.Walk(false);
			}

			private void onGuildianDesapwned(GuildianZoneController guildianZoneController)
			{
				guildianZoneController.Despawned -= onGuildianDesapwned;
				guildianZoneController.TurnActionCompleted -= onGuildianWalkCompleted;
			}

			/// <summary>
			/// Chooses the next leg from the (previous, next) destination pair: GuildHall→City
			/// sends the guildian on to the first quest node, QuestNode→City returns it to its
			/// guildhall, City→GuildHall despawns it, and any next of QuestNode means it has
			/// arrived at that node. Any other pair does nothing.
			/// </summary>
			private void onGuildianWalkCompleted(GuildianZoneController guildianZoneController, TurnBased.TurnBasedAction completedAction)
			{
				GuildianDestinationType prevDest = guildianZoneController.GuildianZoneModel.PreviousDestination.GuildianDestinationType;
				GuildianDestinationType nextDest = guildianZoneController.GuildianZoneModel.NextDestination.GuildianDestinationType;

				if (prevDest == GuildianDestinationType.GuildHall && nextDest == GuildianDestinationType.City)
				{
					onGuildhallToCityDestination(guildianZoneController);
				}
				else if (prevDest == GuildianDestinationType.QuestNode && nextDest == GuildianDestinationType.City)
				{
					onLastQuestNodeToCityDestination(guildianZoneController);
				}
				else if (prevDest == GuildianDestinationType.City && nextDest == GuildianDestinationType.GuildHall)
				{
					onCityToGuildhallDestination(guildianZoneController);
				}
				else if (nextDest == GuildianDestinationType.QuestNode)
				{
					onGuildianArrivedAtQuestNode(guildianZoneController, guildianZoneController.GuildianZoneModel.NextDestination.QuestNodeController);
				}
			}

			private void onGuildhallToCityDestination(GuildianZoneController guildianZoneController)
			{
				// With no quest nodes, or no quest on the first node, there is nowhere to go, so
				// the guildian goes back to its guildhall.
				if (questNodeControllers.Count == 0 || questNodeControllers[0].IsQuestModelNull)
				{
					guildianZoneController.ForceReturnToGuildhall();
					return;
				}

				guildianZoneController.GuildianZoneModel.NextDestination.SetToQuestNode(questNodeControllers[0]);
				guildianZoneController.GuildianZoneModel.PreviousDestination.SetToCity(this);
				guildianZoneController.Walk(true);
			}

			private void onQuestToQuestNodeDestination(GuildianZoneController guildianZoneController)
			{
				int nextQuestIndex = questNodeControllers.IndexOf(guildianZoneController.GuildianZoneModel.NextDestination.QuestNodeController) + 1;

				guildianZoneController.GuildianZoneModel.PreviousDestination.SetToQuestNode(guildianZoneController.GuildianZoneModel.NextDestination.QuestNodeController);

				if (nextQuestIndex == questNodeControllers.Count)
				{
					guildianZoneController.GuildianZoneModel.NextDestination.SetToCity(this);
				}
				else
				{
					guildianZoneController.GuildianZoneModel.NextDestination.SetToQuestNode(questNodeControllers[nextQuestIndex]);
				}

				guildianZoneController.Walk(true);
			}

			private void onLastQuestNodeToCityDestination(GuildianZoneController guildianZoneController)
			{
				guildianZoneController.ForceReturnToGuildhall();
			}

			private void onCityToGuildhallDestination(GuildianZoneController guildianZoneController)
			{
				// Unsubscribing first stops further walk callbacks for this guildian. The
				// Despawned handler removes it again, which is harmless.
				guildianZoneController.TurnActionCompleted -= onGuildianWalkCompleted;
				guildianZoneController.ForceDespawn();
			}

			private void onGuildianArrivedAtQuestNode(GuildianZoneController guildianZoneController,
				QuestNodeController questNodeController)
			{
				// The node has no quest, so the guildian turns straight back to the city.
				if (questNodeController.QuestNodeModel.CurrentQuestModel == null)
				{
					guildianZoneController.GuildianZoneModel.PreviousDestination.SetToQuestNode(questNodeController);
					guildianZoneController.GuildianZoneModel.NextDestination.SetToCity(this);
					guildianZoneController.Walk(true);
					return;
				}

				// A registered guildian waits at the node with its walk handler removed;
				// onQuestCompleted reattaches the handler when the quest ends.
				bool registered = questNodeController.RegisterGuildianController(guildianZoneController);

				if (registered)
				{
					guildianZoneController.TurnActionCompleted -= onGuildianWalkCompleted;
				}
				else
				{
					// The node did not take the guildian, so it moves on as walkFromQuest decides.
					// For example, with 3 nodes and index 2, currentIsLast is true and the
					// guildian heads to the city.
					int currentNodeIndex = questNodeControllers.IndexOf(questNodeController);
					bool currentIsLast = currentNodeIndex == questNodeControllers.Count - 1;
					bool nextIsEmpty = false;

					if (!currentIsLast)
					{
						nextIsEmpty = questNodeControllers[currentNodeIndex + 1].QuestNodeModel.CurrentQuestModel == null;
					}

					walkFromQuest(guildianZoneController, questNodeController,
						currentNodeIndex, false, currentIsLast, nextIsEmpty);
				}
			}

			private void onQuestCompleted(QuestNodeController questNodeController, 
				GuildianZoneController[] guildianZoneControllers, int numGuildiansRegistered, bool destroyed)
			{
				// The last/next-empty checks are the same for every guildian, so they are computed
				// once before the loop.
				int qnIndex = questNodeControllers.IndexOf(questNodeController);
				bool qnControllerIsLast = qnIndex == questNodeControllers.Count - 1;
				bool nextQuestIsEmpty = false;

				if (!qnControllerIsLast)
				{
					nextQuestIsEmpty = questNodeControllers[qnIndex + 1].QuestNodeModel.CurrentQuestModel == null;
				}

				// Only the first numGuildiansRegistered entries are read. Null or despawned
				// entries are skipped so that no walk is started for them.
				for (int i = 0; i < numGuildiansRegistered; i++)
				{
					GuildianZoneController guildianZoneController = guildianZoneControllers[i];

					if (guildianZoneController == null || guildianZoneController.IsDespawned)
					{
						continue;
					}
					
					// Reattaches the walk handler that was removed at registration; removing it
					// first avoids a double subscription.
					guildianZoneController.TurnActionCompleted -= onGuildianWalkCompleted;
					guildianZoneController.TurnActionCompleted += onGuildianWalkCompleted;

					walkFromQuest(guildianZoneController, questNodeController, 
						qnIndex, destroyed, qnControllerIsLast, nextQuestIsEmpty);
				}
			}

			private void walkFromQuest(GuildianZoneController guildianZoneController, QuestNodeController currentQuestNodeController,
				int currentQuestNodeIndex, bool destroyed, bool currentQuestNodeIsLast, bool nextQuestNodeIsEmpty)
			{
				guildianZoneController.GuildianZoneModel.PreviousDestination.SetToQuestNode(currentQuestNodeController);

				// For example, with 3 nodes, a guildian at index 0 goes to node 1 only if the
				// quest was not destroyed and node 1 has a quest; otherwise it heads to the city.
				if (destroyed || currentQuestNodeIsLast || nextQuestNodeIsEmpty)
				{
					guildianZoneController.GuildianZoneModel.NextDestination.SetToCity(this);
				}
				else
				{
					guildianZoneController.GuildianZoneModel.NextDestination
						.SetToQuestNode(questNodeControllers[currentQuestNodeIndex + 1]);
				}

				guildianZoneController.Walk(true);
			}

			/// <summary>
			/// Falls back to Vector3.zero while no view is assigned.
			/// </summary>
			public Vector3 GetGuildianDestination()
			{
				return CityZoneView == null ? Vector3.zero : CityZoneView.GetWorldPosition();
			}

		/// <summary>
		/// Shared by the city button and every guildhall button, so any of them opens the same city
		/// UI.
		/// </summary>
		private void onCityUIButtonClicked()
		{
			new ShowCityUICMD(cityModel, cityZoneView).Execute();
		}
	}
}

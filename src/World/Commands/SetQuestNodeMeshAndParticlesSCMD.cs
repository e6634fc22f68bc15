/*
 * Refreshes a quest node's visuals from its model. First it prepares the node's coin particle
 * clone and emission count, but only when a quest is present. Then it picks a mesh: an empty,
 * locked or boss-locked mesh when the node has no quest, otherwise one of the quest's mesh names
 * chosen by the quest's level progress. Both mesh paths skip loading when the name already applied
 * to the view matches. Unused assets are released at the end.
 */
using System;
using UnityEngine;
using World.Zones.Quests;

namespace World.Commands 
{
    public static class SetQuestNodeMeshAndParticlesSCMD 
    {
        private const string COIN_PARICLES_RESOURCE_PATH = "Particles/ZoneCoinParticles";
        private const int COIN_EMISSION_MAX = 50;
        private const string EMPTY_MESH_NAME = "empty";
        private const string LOCKED_MESH_NAME = "locked";
        private const string BOSS_LOCKED_MESH = "locked_boss";
        private const float CURRENCY_TO_PARTICLE_RATIO = 0.2f;
        /// <summary>
        /// The particle prefab is loaded from Resources once and cached for all nodes. Each view
        /// gets its own clone.
        /// </summary>
        private static ParticleSystem COIN_PARTICLES;

        private static readonly Quaternion PARTICLES_ROTATION = Quaternion.Euler(-180.0f, 0.0f, 0.0f);

        public static void Execute(QuestNodeZoneView questNodeZoneView, QuestNodeModel questNodeModel)
        {
            updateCoinParticles(questNodeZoneView, questNodeModel);

            if (questNodeModel.CurrentQuestModel == null)
            {
                applyEmptyMesh(questNodeZoneView, questNodeModel);
            }
            else
            {
                applyQuestMesh(questNodeZoneView, questNodeModel.CurrentQuestModel);
            }

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        private static void updateCoinParticles(QuestNodeZoneView questNodeZoneView, QuestNodeModel questNodeModel)
        {
            // Empty nodes get no particles. A clone created earlier is left untouched.
            if (questNodeModel.CurrentQuestModel == null)
            {
                return;
            }

            if (COIN_PARTICLES == null)
            {
                COIN_PARTICLES = Resources.Load<ParticleSystem>(COIN_PARICLES_RESOURCE_PATH);
            }

            if (questNodeZoneView.CompletionParticles == null)
            {
                ParticleSystem particlesClone =  GameObject.Instantiate<ParticleSystem>(COIN_PARTICLES);
                questNodeZoneView.CompletionParticles = particlesClone;

                // Passing false keeps the prefab's local values, so the clone sits relative to the
                // node. The rotation turns it 180° about X.
                particlesClone.transform.SetParent(questNodeZoneView.transform, false);
                particlesClone.transform.localRotation = PARTICLES_ROTATION;
                // The clone stays hidden until other code activates it.
                particlesClone.gameObject.SetActive(false);
            }

            // The cast truncates the product, and the result is kept between 1 and
            // COIN_EMISSION_MAX. An output of 37 gives 7, an output of 3 gives 0 and is raised to
            // 1, and an output of 400 gives 80 and is capped at 50.
            int particleEmissionAmount = (int)(questNodeModel.CurrentQuestModel.CurrencyOutput * CURRENCY_TO_PARTICLE_RATIO);
            if (particleEmissionAmount == 0)
            {
                particleEmissionAmount = 1;
            }
            questNodeZoneView.ParticleEmissionAmount = particleEmissionAmount > COIN_EMISSION_MAX ? COIN_EMISSION_MAX : particleEmissionAmount;
        }

        private static void applyEmptyMesh(QuestNodeZoneView questNodeZoneView, QuestNodeModel questNodeModel)
        {
            string emptyMeshName = EMPTY_MESH_NAME;

            if (!questNodeModel.Unlocked)
            {
                // A locked node takes its look from its first available quest, so the list needs
                // at least one entry.
                emptyMeshName = (questNodeModel.AvailableQuestModels[0].QuestType == QuestType.Boss) ? BOSS_LOCKED_MESH : LOCKED_MESH_NAME;
            }

            // The applied name is compared first so that an unchanged mesh is not reloaded.
            if (questNodeZoneView.AppliedMeshRendererName == emptyMeshName)
            {
                return;
            }

            // For example, "Quests/fbx/locked_boss_fbx". The quest branch below uses its names
            // without the "_fbx" suffix.
            string questMeshPath = "Quests/fbx/" + emptyMeshName + "_fbx";
            GameObject emptyQuestMesh = Resources.Load<GameObject>(questMeshPath);
            Material material = emptyQuestMesh.GetComponent<MeshRenderer>().sharedMaterial;
            Mesh mesh = emptyQuestMesh.GetComponent<MeshFilter>().sharedMesh;

            questNodeZoneView.SetViewElements(material, mesh, emptyMeshName);
        }

        private static void applyQuestMesh(QuestNodeZoneView questNodeZoneView, QuestModel questModel)
        {
            if (questModel.MeshRendererNames.Length == 0)
            {
                Debug.LogWarning("QuestModel " + questModel.name + " doesn't have any MeshRenderers.");
                return;
            }

            //get the normalized percentage value of the current level from the max...
            float normalizedMetric = (float)questModel.Level / questModel.MaxLevel;

            //determine the index for the current meshRenderer...
            int meshRendererIndexToApply = (int)((questModel.MeshRendererNames.Length - 1) * normalizedMetric);

            // A null entry leaves whatever mesh is currently applied.
            if (questModel.MeshRendererNames[meshRendererIndexToApply] == null)
            {
                return;
            }

            string newQuestMeshRendererName = questModel.MeshRendererNames[meshRendererIndexToApply];

            //return if we're already set...
            if (questNodeZoneView.AppliedMeshRendererName == newQuestMeshRendererName)
            {
                return;
            }

            //otherwise set the mesh and material
            string questMeshPath = "Quests/fbx/" + newQuestMeshRendererName;
            Material material = null;
            Mesh mesh = null;
            // When the load fails, the view gets null mesh and material and the name "missing".
            // The stored name then differs from the requested one, so a later call tries the load
            // again.
            string resourceName = "missing";
            GameObject meshRendererComponent = Resources.Load<GameObject>(questMeshPath);

            if (meshRendererComponent == null)
            {
                Debug.LogWarning("Couldn't load Quest Mesh resource: " + questMeshPath + ".  Ignoring.");
            }
            else
            {
                material = meshRendererComponent.GetComponent<MeshRenderer>().sharedMaterial;
                mesh = meshRendererComponent.GetComponent<MeshFilter>().sharedMesh;
                // The asset's own name is recorded, and the equality check above compares against
                // it on the next refresh.
                resourceName = meshRendererComponent.name;
            }

            questNodeZoneView.SetViewElements(material, mesh, resourceName);
        }
    }
}

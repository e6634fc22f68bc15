/*
 * Replaces a guildhall view's mesh and material with those of a model loaded from Resources and
 * named after the guildian type. A missing model logs a warning and leaves the view unchanged. A
 * successful swap notifies the view through SetMeshComplete and then releases unreferenced assets.
 */
using System;
using UnityEngine;
using Inventory.Guildians;
using World.Zones.Guildhalls;

namespace World.Commands 
{
    public class SetGuildhallMeshCMD
    {
        private GuildhallZoneView guildhallZoneView;
        private GuildianType guildianType;

        public SetGuildhallMeshCMD(GuildhallZoneView guildhallZoneView, GuildianType guildianType)
        {
            this.guildhallZoneView = guildhallZoneView;
            this.guildianType = guildianType;
        }

        public void Execute()
        {
            // The enum value's name forms the path, so the value Mage gives
            // "Guildhalls/fbx/Mage_fbx".
            string guildhallMeshPath = "Guildhalls/fbx/" + this.guildianType + "_fbx"; //ew!
            MeshRenderer model = Resources.Load<MeshRenderer>(guildhallMeshPath);

            if (model == null)
            {
                Debug.LogWarning("Couldn't find guildhall mesh at path: " + guildhallMeshPath + ". Ignoring.");
                return;
            }

            MeshFilter filter = model.gameObject.GetComponent<MeshFilter>();
            // Shared mesh and material are assigned directly, with no per-instance copies.
            this.guildhallZoneView.MeshFilter.sharedMesh = filter.sharedMesh;
            this.guildhallZoneView.MeshRenderer.sharedMaterial = model.sharedMaterial;

            // The view is told only after a successful swap. The missing-model branch returns
            // without calling this.
            guildhallZoneView.SetMeshComplete();

            GC.Collect();
            Resources.UnloadUnusedAssets();
        }
    }
}

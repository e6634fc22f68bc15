/*
 * Replaces a city view's mesh and material with those of a model loaded from Resources. The model
 * is chosen by the view's CityViewSize. If the model is missing, a warning is logged and nothing
 * changes. Otherwise the shared mesh and material are copied onto the view and unreferenced assets
 * are released.
 */
using System;
using UnityEngine;
using World.Zones.Cities;

namespace World.Commands 
{
    public class SetCityMeshCMD
    {
        private const string CITY_MESH_PREFIX = "City_";
        
        CityZoneView cityZoneView;

        public SetCityMeshCMD(CityZoneView cityZoneView)
        {
            this.cityZoneView = cityZoneView;
        }

        public void Execute()
        {
            // A CityViewSize that prints as "Large" gives "Cities/fbx/City_Large_fbx".
            string cityViewMeshPath = "Cities/fbx/" + CITY_MESH_PREFIX + cityZoneView.CityViewSize + "_fbx"; //ew!
            MeshRenderer model = Resources.Load<MeshRenderer>(cityViewMeshPath);

            if (model == null)
            {
                Debug.LogWarning("Couldn't find city mesh at path: " + cityViewMeshPath + ". Ignoring.");
                return;
            }

            MeshFilter filter = model.gameObject.GetComponent<MeshFilter>();
            // Assigning shared references means the view uses the loaded asset itself, with no
            // per-instance copy.
            cityZoneView.MeshFilter.sharedMesh = filter.sharedMesh;
            cityZoneView.MeshRenderer.sharedMaterial = model.sharedMaterial;

            // After the swap, assets no longer referenced, such as the previous mesh, can be
            // freed.
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }
    }
}

/*
 * Creates the view object for a zone key asynchronously. Execute starts a coroutine on the shared
 * CoRoutineRunner, which waits one frame, loads the prefab named after the key's ID, instantiates
 * it on the requested render layer and passes the new instance with the model to the callback. The
 * command keeps no reference to the instance it creates.
 */
using System.Collections;
using CoRoutine;
using DIFramework;
using UnityEngine;
using Utils;

namespace Inventory.ZoneKeys.Commands
{
    public class SpawnZoneKeyViewCMD
    {
        private ZoneKeyItemModel zoneKeyItemModel;
        private string renderLayerName;
        private System.Action<ZoneKeyView, ItemModel> onCompleteHandler;

        private CoRoutineRunner coRoutineRunner;

        public SpawnZoneKeyViewCMD(
            ZoneKeyItemModel zoneKeyItemModel,
            string renderLayerName,
            System.Action<ZoneKeyView, ItemModel> onCompleteHandler)
        {
            this.zoneKeyItemModel = zoneKeyItemModel;
            this.renderLayerName = renderLayerName;
            this.onCompleteHandler = onCompleteHandler;
            coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
        }

        public void Execute()
        {
            coRoutineRunner.StartCoroutine(loadView());
        }

        private IEnumerator loadView()
        {
            yield return null;
            // For ID k1 the path is Keys/k1, and the prefab must exist there, because a failed
            // load leaves nothing to instantiate.
            ZoneKeyView zoneKeyViewRes = Resources.Load<ZoneKeyView>(ZoneKeyView.RESOURCE_PATH + zoneKeyItemModel.ID);
            ZoneKeyView zoneKeyViewInstance = GameObject.Instantiate<ZoneKeyView>(zoneKeyViewRes);
            LayerUtils.SetLayerRecursively(zoneKeyViewInstance.gameObject, LayerMask.NameToLayer(renderLayerName));

            onCompleteHandler(zoneKeyViewInstance, zoneKeyItemModel);
        }
    }
}

/*
 * Loads a currency prefab from Resources and hands the instance to a callback. Execute starts a
 * coroutine, so the callback arrives on a later frame, after Execute has returned. The prefab path
 * is CurrencyView.RESOURCE_PATH plus the currency code, so gold loads from "Currency/GC".
 */
using CoRoutine;
using DIFramework;
using UnityEngine;
using Utils;

namespace Currency.Commands
{
    public class SpawnCurrencyViewCMD
    {
        private string currencyCode;
        private string renderLayer;

        private CoRoutineRunner coRoutineRunner;

        private System.Action<CurrencyView, string> onCompleteHandler;

        public SpawnCurrencyViewCMD(string currencyCode, string renderLayer, System.Action<CurrencyView, string> onCompleteHandler)
        {
            this.currencyCode = currencyCode;
            this.renderLayer = renderLayer;
            this.onCompleteHandler = onCompleteHandler;
            this.coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
        }

        public void Execute()
        {
            coRoutineRunner.StartCoroutine(loadView());
        }

        private System.Collections.IEnumerator loadView()
        {
            // Waits one frame before loading.
            yield return null;
            CurrencyView currencyViewRes = Resources.Load<CurrencyView>(CurrencyView.RESOURCE_PATH + currencyCode);
            CurrencyView currencyViewInstance = Object.Instantiate(currencyViewRes);
            // Applies the named layer to the whole hierarchy so every child renders on that layer.
            LayerUtils.SetLayerRecursively(currencyViewInstance.gameObject, LayerMask.NameToLayer(renderLayer));

            onCompleteHandler(currencyViewInstance, currencyCode);
        }
        
    }
}

/*
 * Fades the login view's foreground image over time, driven by the shared UpdateDispatcher's
 * Updated event. Execute sets the starting alpha and subscribes. Each update first waits out the
 * optional delay, then moves alpha linearly toward the target. On reaching it, the update
 * unsubscribes, clears the cancel button's listeners and calls the completion handler. Pressing
 * the cancel button jumps straight to the end.
 */
using System;
using DIFramework;
using UnityEngine;
using UnityEngine.UI;
using UpdateDispatch;

namespace LoginCreate.Command
{
    public class FadeLoginViewCMD
    {
        private LoginCreateView loginCreateView;
        private float startAlpha;
        private float endAlpha;
        private float timeSec;
        private Action onCompleteHandler;

        private UpdateDispatcher updateDispatcher;
        private Color fadeColor;
        private float fadeTimeElapsed;
        private float fadeDelta;

        private float startDelaySec;
        private float delayElapsed;

        public FadeLoginViewCMD(LoginCreateView loginCreateView, float startAlpha, float endAlpha, float timeSec, Action onCompleteHandler, float startDelaySec = 0)
        {
            this.loginCreateView = loginCreateView;

            // The alphas passed in describe how visible the view is and are inverted for the
            // foreground overlay: arguments 0 and 1 are stored as 1 and 0, so the overlay goes
            // from opaque to clear.
            this.startAlpha = 1- startAlpha;
            this.endAlpha = 1 - endAlpha;
            this.timeSec = timeSec;
            this.onCompleteHandler = onCompleteHandler;
            this.startDelaySec = startDelaySec;

            updateDispatcher = AppContext.Container.GetRegisteredInstance<UpdateDispatcher>();
        }

        public void Execute()
        {
            fadeColor = loginCreateView.ForegroundImage.color;
            fadeColor.a = startAlpha;
            loginCreateView.ForegroundImage.color = fadeColor;

            fadeTimeElapsed = 0;
            fadeDelta = endAlpha - startAlpha;
            loginCreateView.CancelDelayButton.onClick.AddListener(onFadeCanceled);
            updateDispatcher.Updated += onUpdated;
        }

        private void onFadeCanceled()
        {
            delayElapsed = startDelaySec;
            fadeTimeElapsed = timeSec;
        }

        private void onUpdated()
        {
            if (delayElapsed < startDelaySec) {
                delayElapsed += Time.deltaTime;
                return;
            }

            // Clamping to timeSec lets the exact equality check below end the fade. With timeSec 1
            // and stored alphas 1 to 0, fadeDelta is -1, so after 0.5 s the alpha is 0.5.
            fadeTimeElapsed += Time.deltaTime;
            if (fadeTimeElapsed > timeSec) fadeTimeElapsed = timeSec;

            float perChange = fadeTimeElapsed / timeSec;
            float currentAlpha = startAlpha + fadeDelta * perChange;

            fadeColor.a = currentAlpha;
            loginCreateView.ForegroundImage.color = fadeColor;

            if (fadeTimeElapsed == timeSec) complete();
        }

        private void complete()
        {
            loginCreateView.CancelDelayButton.onClick.RemoveAllListeners();
            updateDispatcher.Updated -= onUpdated;
            onCompleteHandler();
        }
    }
}

/*
 * Fades an offline-progress panel out and then destroys its GameObject. FadeOutAndDestroy starts a
 * coroutine that waits FADE_DELAY_SEC and then sets fading. From then on, Update lowers one alpha
 * value each frame and writes it into copies of the base colours, which it assigns to every text
 * and image. The base colours are captured in Awake, so Awake must run before the fade begins.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace OfflineProgress
{
    public class OfflineProgressUIView : MonoBehaviour
    {
        private const float FADE_TIME_SEC = 2f;
        private const float FADE_DELAY_SEC = 2f;

        public TextMeshProUGUI AwayTimeText;
        public Image ProgressFillImage;
        public Image ProgressFilBGImage;
        public Image DoceoImage;
        public TextMeshProUGUI GoldCurrencyText;
        [SerializeField]
        private TextMeshProUGUI CatchingUPText;
        [SerializeField]
        private Image CoinImage;
        [SerializeField]
        private Image BgImage;

        bool fading;
        

        private Color textColor;
        private Color imageColor;
        private Color bgColor;
        private float fadeTimeElapsed;
        private float fadeTimeSecRecip;

        void Awake()
        {
            textColor = CatchingUPText.color;
            imageColor = CoinImage.color;
            bgColor = BgImage.color;
        }

        public void FadeOutAndDestroy()
        {
            // Ignores calls once the fade itself has started.
            if(fading)
            {
                return;
            }

            this.StartCoroutine(startFadeAfterDelay());
        }

        private IEnumerator startFadeAfterDelay()
        {
            yield return new WaitForSeconds(FADE_DELAY_SEC);

            fading = true;
            // Stores the reciprocal so Update can multiply instead of divide; with a 2 second fade
            // this is 0.5.
            fadeTimeSecRecip = 1 / FADE_TIME_SEC;
        }

        private void Update()
        {
            if(!fading)
            {
                return;
            }
            
            fadeTimeElapsed += Time.deltaTime;

            // For example, after 1 second elapsed alpha is 1 - 1 * 0.5 = 0.5, and after 2 seconds
            // it is 0.
            float alpha = 1 - (fadeTimeElapsed * fadeTimeSecRecip);
            // Elapsed time overshoots the fade length on the last frame, so alpha is clamped
            // rather than going negative.
            if(alpha < 0)
            {
                alpha = 0;
            }
            // Every text takes CatchingUPText's RGB, and every image except the background takes
            // CoinImage's RGB; only alpha varies.
            textColor.a = alpha;
            imageColor.a = alpha;
            bgColor.a = alpha;
            AwayTimeText.color = textColor;
            ProgressFillImage.color = imageColor;
            ProgressFilBGImage.color = imageColor;
            GoldCurrencyText.color = textColor;
            CatchingUPText.color = textColor;
            CoinImage.color = imageColor;
            DoceoImage.color = imageColor;
            BgImage.color = bgColor;

            // The exact zero test is reliable because the clamp above sets alpha to exactly 0.
            if(alpha == 0)
            {
                Destroy(this.gameObject);
            }
        }
    }
}

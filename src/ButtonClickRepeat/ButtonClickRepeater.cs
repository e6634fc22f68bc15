/*
 * Adds press-and-hold repeating to a Button. After the pointer has been down for HoldDelaySec,
 * Update invokes onClick every ClickIntervalSec until release or until the button can no longer be
 * used. Each release is also counted, and a quick burst of releases shows a hint image for
 * MessageVisibleDelaySec; Awake builds that image as a child. Click and hint timing use unscaled
 * time, so they keep running while the time scale is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

namespace ButtonClickRepeat
{
    [RequireComponent(typeof(Button))]
    public class ButtonClickRepeater: MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        public Sprite MessageSprite;

        public float MessageWidth = 400f;
        public float MessageHeight = 90f;
        public float MessageLocalYOffset = 90f;
        public int   MessageClicks = 8;
        public float ClickIntervalSec = 0.13f;
        public float MessageClicksTimeSec = 1f;
        public float HoldDelaySec = 1f;
        public float MessageVisibleDelaySec = 2f;

        private Button button;
        private int clicks;
        private bool holding;
        private float lastClickTime;
        private bool showingMessage;
        private float nextClickInvokeTimeSec;
        private Image messageImage;

        void Awake()
        {
            button = GetComponent<Button>();
            // The size is read from MessageWidth and MessageHeight only here. The image ignores
            // raycasts, so it does not take presses meant for the button.
            GameObject imageGo = new GameObject("ClickAndHoldMessage");
            var rt = imageGo.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(MessageWidth, MessageHeight);
            messageImage = imageGo.AddComponent<Image>();
            messageImage.preserveAspect = true;
            messageImage.raycastTarget = false;
            imageGo.transform.SetParent(transform, false);
            imageGo.SetActive(false);
            messageImage.overrideSprite = MessageSprite;
        }

        IEnumerator Start()
        {
            // Waits one frame before moving the hint. Only the y of its anchored position changes,
            // and x is kept.
            yield return null;
            var imagePos = (Vector3)(messageImage.transform as RectTransform).anchoredPosition;
            imagePos.y = MessageLocalYOffset;
            (messageImage.transform as RectTransform).anchoredPosition = imagePos;
        }

        void OnDisable()
        {
            showingMessage = false;
            holding = false;
            lastClickTime = 0f;
            clicks = 0;
            messageImage.gameObject.SetActive(false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            holding = false;
            // A release within MessageClicksTimeSec of the previous one extends the streak;
            // otherwise a new streak starts at 1. With the defaults, releases at 10.0, 10.5 and
            // 11.6 give counts 1, 2 and 1. Eight releases, each at most 1 s after the one before,
            // show the hint.
            var t = Time.unscaledTime - lastClickTime;
            if (t <= MessageClicksTimeSec)
            {
                clicks++;
            }
            else
            {
                clicks = 1;
            }

            lastClickTime = Time.unscaledTime;

            if (clicks >= MessageClicks && showingMessage == false)
            {
                showingMessage = true;
                messageImage.gameObject.SetActive(true);
                StartCoroutine(hideMessageAfterDelay());
            }
        }

        IEnumerator hideMessageAfterDelay()
        {
            float hideTime = Time.unscaledTime + MessageVisibleDelaySec;
            while (Time.unscaledTime < hideTime) yield return null;
            if (showingMessage == true)
            {
                messageImage.gameObject.SetActive(false);
                showingMessage = false;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            holding = true;
            nextClickInvokeTimeSec = Time.unscaledTime + HoldDelaySec;
        }

        void Update()
        {
            if (holding == false) return;

            // Each repeat is scheduled from the current time. With the defaults, a press at 5.0
            // repeats near 6.0, 6.13 and 6.26, and each repeat can run up to a frame late.
            if (Time.unscaledTime >= nextClickInvokeTimeSec)
            {
                nextClickInvokeTimeSec = Time.unscaledTime + ClickIntervalSec;
                invokeClick();
            }
        }

        private void invokeClick()
        {
            if (button.interactable && button.gameObject.activeSelf)
            {
                button.onClick.Invoke();
            }
            else
            {
                holding = false;
            }
        }

    }
}

/*
 * Drives the on-screen look of one card: its text fields, the shader inputs on a per-card material
 * copy, and the rotation of a child container transform. Awake clones the shared material, so
 * every Set or Apply call changes only this card, and OnDestroy disposes of that copy and kills
 * any running tweens. Each call of LookAtThenMoveToWorldPos moves the root to a target and, at a
 * capped rate, tilts the container toward the direction of travel. PlayCollectionSelectAnim and
 * the reveal started in OnEnable share one rotation coroutine, which sets isTweening to pause the
 * tilt until the turn finishes.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using Utils;

namespace Inventory.BuffCards
{
    /// <summary>
    /// View class for BuffCard.  Contains a parent transform layer that can be rotated
    /// on a single axis, within constraints.  It is parent to the GameObject that
    /// contains the meshes for the card.  This view class manages updating properties
    /// on the material shader that controls which images and effects to
    /// apply to the card.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class ItemCardView : MonoBehaviour
    {
        public const string CARD_RESOURCES_PATH = "Cards/";
        public const string CARD_IMAGE_TEX_RESOURCE_PATH = "ImageTextures/";
        public const string CARD_EFFECT_TEX_RESOURCE_PATH = "EffectTextures/";
        public const string CARD_MESH_RESOURCE_PREFIX = "Card";

        public const string DEFAULT_CARD_IMAGE_NAME = "Default";
        public const string DEFAULT_CARD_EFFECT_NAME = "DefaultEffect";

        /// <summary>
        /// Base Y angle of the container: the tilt is added to it, and the select animation turns
        /// to it from zero.
        /// </summary>
        public const float STARTING_Y_ROTATION_OFFSET = 180;
        private const float COLLECTION_SELECT_ANIM_SEC = 0.3f;
        private const float REVEAL_ANIM_SEC = 0.5f;

        private const string SHADER_RIM_EFFECT_ACTIVE_PROP = "_RimeEffectActive";
        private const string SHADER_IMAGE_TEXTURE_PROP = "_ImageTex";
        private const string SHADER_EFFECT_TEXTURE_PROP = "_ImageEffectsTextureRG";
        private const string SHADER_EFFECT1_COLOR_PROP = "_ImageEffect1Color";
        private const string SHADER_EFFECT1_SCROLL_X_PROP = "_ImageEffect1ScrollX";
        private const string SHADER_EFFECT1_SCROLL_Y_PROP = "_ImageEffect1ScrollY";
        private const string SHADER_EFFECT1_TILE_X_PROP = "_ImageEffect1TileX";
        private const string SHADER_EFFECT1_TILE_Y_PROP = "_ImageEffect1TileY";
        private const string SHADER_EFFECT2_COLOR_PROP = "_ImageEffect2Color";
        private const string SHADER_EFFECT2_SCROLL_X_PROP = "_ImageEffect2ScrollX";
        private const string SHADER_EFFECT2_SCROLL_Y_PROP = "_ImageEffect2ScrollY";
        private const string SHADER_EFFECT2_TILE_X_PROP = "_ImageEffect2TileX";
        private const string SHADER_EFFECT2_TILE_Y_PROP = "_ImageEffect2TileY";

        /// <summary>
        /// Tilt tuning: each step changes the tilt by 1 degree, a step with no sideways movement
        /// scales it by 0.9, and the tilt is clamped to plus or minus 10 degrees.
        /// </summary>
        private float rotationIncrement = 1f;
        private float rotationDampen = 0.9f;
        private float maxYRotation = 10.0f;
        /// <summary>
        /// Minimum time between tilt steps, about one thirtieth of a second, so the tilt changes at
        /// most about 30 times per second however often the move method is called.
        /// </summary>
        private float maxUpdateTimeSec = 0.0333333333f;

        public TextMeshPro TitleText;
        public TextMeshPro DescriptionText;
        public TextMeshPro TargetTypeText;
        public TextMeshPro EffectTypeText;

        public Transform ContainerTransform;
        public MeshRenderer MeshRenderer;
        /// <summary>
        /// When set, every enable of the object replays the reveal turn from OnEnable.
        /// </summary>
        public bool PlayRevealAnimOnEnable;

        [HideInInspector]
        public string ID;
        [HideInInspector]
        public string InstanceID;

		private Material materialInstance;
        private Transform transformRef;
        private float yRotation;
        private float updateTimeElapsedSec;

        /// <summary>
        /// The rotation tween is shared by the select and reveal animations; the scale tween is
        /// used only by the select animation.
        /// </summary>
        private Tweener collectionSelAndRevealRotTween;
        private Tweener collectionSelectScaleTween;
        /// <summary>
        /// True while a select or reveal turn is running; LookAtThenMoveToWorldPos leaves the
        /// container rotation alone while it is set.
        /// </summary>
        private bool isTweening = false;

        private void Awake()
        {
            // Copy the shared material so shader property changes apply to this card only, not to
            // every renderer using the same asset.
            materialInstance = new Material(MeshRenderer.sharedMaterial);
            MeshRenderer.material = materialInstance;
            // Cached because the position is read and written on every move call.
            transformRef = transform;
        }        

        private void OnDestroy()
        {
            // Kill running tweens so they stop driving this transform once the object is gone.
            if (collectionSelAndRevealRotTween != null)
            {
                collectionSelAndRevealRotTween.Kill();
            }

            if (collectionSelectScaleTween != null)
            {
                collectionSelectScaleTween.Kill();
            }

            // Materials created with new Material are not released along with the renderer, so the
            // copy made in Awake is destroyed here.
            Destroy(materialInstance);
        }

        public void SetTitle(string titleText)
        {
            TitleText.text = titleText;
        }

        public void SetDescription(string descriptionText)
        {
            DescriptionText.text = descriptionText;
        }

        public void SetTargetTypeText(string targetTypeText)
        {
            // Wraps the value in a TextMeshPro sprite tag, so the argument must name a sprite in
            // the text's sprite asset rather than be display text.
            TargetTypeText.text = "<sprite name=\"" + targetTypeText + "\">";
        }

        public void SetEffectTypeText(string effectTypeText)
        {
            EffectTypeText.text = "<sprite name=\"" + effectTypeText + "\">";
        }

        public void ApplyEffectsFromModel (Texture2D cardImageTexture, Texture2D effectTexture, BuffCardItemModel cardItemModel)
        {
			materialInstance.SetTexture (SHADER_IMAGE_TEXTURE_PROP, cardImageTexture);
			materialInstance.SetTexture (SHADER_EFFECT_TEXTURE_PROP, effectTexture);

            // Two effect layers, each with its own color, scroll speed and tiling, are read from
            // the model and copied into the shader.
            materialInstance.SetColor(SHADER_EFFECT1_COLOR_PROP, cardItemModel.ImageEffect1ColorRGBA);
            materialInstance.SetFloat(SHADER_EFFECT1_SCROLL_X_PROP, cardItemModel.ImageEffect1ScrollX);
            materialInstance.SetFloat(SHADER_EFFECT1_SCROLL_Y_PROP, cardItemModel.ImageEffect1ScrollY);
            materialInstance.SetFloat(SHADER_EFFECT1_TILE_X_PROP, cardItemModel.ImageEffect1TileX);
            materialInstance.SetFloat(SHADER_EFFECT1_TILE_Y_PROP, cardItemModel.ImageEffect1TileY);


            materialInstance.SetColor(SHADER_EFFECT2_COLOR_PROP, cardItemModel.ImageEffect2ColorRGBA);
            materialInstance.SetFloat(SHADER_EFFECT2_SCROLL_X_PROP, cardItemModel.ImageEffect2ScrollX);
            materialInstance.SetFloat(SHADER_EFFECT2_SCROLL_Y_PROP, cardItemModel.ImageEffect2ScrollY);
            materialInstance.SetFloat(SHADER_EFFECT2_TILE_X_PROP, cardItemModel.ImageEffect2TileX);
            materialInstance.SetFloat(SHADER_EFFECT2_TILE_Y_PROP, cardItemModel.ImageEffect2TileY);
        }

        /// <summary>
        /// Swaps only the two textures; effect colors, scroll and tile values keep whatever was set
        /// before, or the material's own values.
        /// </summary>
        public void ApplyEffectsFromModel(Texture2D cardImageTexture, Texture2D effectTexture)
        {
            materialInstance.SetTexture(SHADER_IMAGE_TEXTURE_PROP, cardImageTexture);
            materialInstance.SetTexture(SHADER_EFFECT_TEXTURE_PROP, effectTexture);
        }

		public void SetRimEffectEnabled(bool enabled)
		{
			// The shader reads this toggle as a float, 1 for on and 0 for off.
			materialInstance.SetFloat (SHADER_RIM_EFFECT_ACTIVE_PROP, enabled ? 1 : 0);
		}

		public void LookAtThenMoveToWorldPos (Vector3 worldPosition)
        {
            // Time keeps accumulating on every call, including while a tween runs.
            updateTimeElapsedSec += Time.deltaTime;

            //Get Direction, set rotation
            if (updateTimeElapsedSec >= maxUpdateTimeSec && !isTweening)
            {
                // Subtract rather than reset so leftover time carries into the next step; only one
                // step runs per call, even if several intervals have passed.
                updateTimeElapsedSec -= maxUpdateTimeSec;
                // The position is updated only at the end of the method, so this compares the new
                // target with the previous one, and the sign is the horizontal direction of travel
                // since the last move.
                float xDir = (worldPosition - transformRef.position).x;
                if (xDir > 0)
                {
                    // Moving toward positive X tilts negative: from 0, four steps give -4 and the
                    // container sits at 180 - 4 = 176 degrees; the clamp stops it at -10, which is
                    // 170.
                    yRotation -= rotationIncrement;
                    if (yRotation < -maxYRotation) { yRotation = -maxYRotation; }
                }
                else if (xDir < 0)
                {
                    yRotation += rotationIncrement;
                    if (yRotation > maxYRotation) { yRotation = maxYRotation; }
                }
                else
                {
                    // With no horizontal movement, the tilt eases geometrically toward zero, for
                    // example 10, 9, 8.1.
                    yRotation *= rotationDampen;
                }

                ContainerTransform.rotation = Quaternion.Euler(0, STARTING_Y_ROTATION_OFFSET + yRotation, 0);
            }

            // The position is applied on every call, tweening or not; only the tilt waits on the
            // step timer.
            transformRef.position = worldPosition;
        }

        public void ResetRotation ()
        {
            // Restores the base angle but keeps the yRotation field, so the next tilt step
            // continues from the old tilt value.
            ContainerTransform.rotation = Quaternion.Euler(0, STARTING_Y_ROTATION_OFFSET, 0);
        }

        public void PlayCollectionSelectAnim()
        {
            isTweening = true;
            if (collectionSelectScaleTween != null)
            {
                // Finish a running scale tween first so the scale read next is its end value, not
                // a mid-animation value that would then become the new target.
                collectionSelectScaleTween.Complete();
            }
            Vector3 originalScale = ContainerTransform.localScale;
            ContainerTransform.localScale = Vector3.zero;
            // This sets DOTween's global default ease, so any tween created afterwards without its
            // own ease is also linear.
            DOTween.defaultEaseType = Ease.Linear;
            // The card grows from zero to the saved scale in 0.3 s; the rotation waits 0.15 s and
            // then turns for 0.15 s, so both end together.
            collectionSelectScaleTween = ContainerTransform.DOScale(originalScale, COLLECTION_SELECT_ANIM_SEC);            
            StartCoroutine(rotationTweenAfterDelay(0.15f, 0.15f));
        }

        private IEnumerator rotationTweenAfterDelay(float delaySec, float rotationTimeSec, float direction = 1)
        {
            // Snap to zero rotation first so the turn always starts from the same pose, whatever
            // tilt was applied before.
            ContainerTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            yield return new WaitForSeconds(delaySec);
            // Skip the turn if the object was deactivated during the wait.
            if (gameObject.activeSelf)
            {
                // Direction 1 ends at Y = 180 for the select animation; the reveal passes -1 and
                // ends at -180.
                Vector3 endRotation = new Vector3(0, ItemCardView.STARTING_Y_ROTATION_OFFSET * direction, 0);
                collectionSelAndRevealRotTween = ContainerTransform.DOLocalRotate(endRotation, rotationTimeSec);
                collectionSelAndRevealRotTween.SetEase(Ease.Linear);
                yield return new WaitForSeconds(rotationTimeSec);
                // Cleared only after the turn's own duration, which lets the tilt logic take over
                // again.
                isTweening = false;
            }
        }

        public void ForceTweenCompleted ()
        {
            // Jumps both tweens to their end state; both must already have been created by an
            // earlier select animation.
            collectionSelAndRevealRotTween.Complete();
            collectionSelectScaleTween.Complete();
        }

        private void OnEnable()
        {
            if (!PlayRevealAnimOnEnable)
            {
                return;
            }

            // Kill a leftover select or reveal turn so two rotation tweens don't fight over the
            // container.
            if (collectionSelAndRevealRotTween != null)
            {
                collectionSelAndRevealRotTween.Kill();
            }

            // Reveal: half a second at zero rotation, then half a second turning to -180 degrees.
            StartCoroutine(rotationTweenAfterDelay(REVEAL_ANIM_SEC, REVEAL_ANIM_SEC, -1));
        }
    }
}

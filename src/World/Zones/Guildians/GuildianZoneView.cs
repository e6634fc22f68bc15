/*
 * Serves as the per-GameObject access point for a guildian's zone components. Each accessor finds
 * or creates its object on first use and caches it. The movement tween wraps this object's
 * transform, while the animator, bar view and blob shadow caster come from GetComponent. UGUI mode
 * is detected once by checking for a RectTransform. GuildianType starts as All until an
 * initializer assigns a concrete type, and the factory compares it when repurposing.
 */
using ZENDARIX.BlobShadows;
using Inventory.Guildians;
using UnityEngine;
using World.Zones.Guildians.Movement;

namespace World.Zones.Guildians
{

    /// <summary>
    /// Guildian world view that will be allocated locally when in a
    /// given player's zone.
    /// </summary>
    public class GuildianZoneView : MonoBehaviour
    {
        // There's a lot of non-action state we keep here because a Guildian can Quest,
        // Walk, and Process new pending purchases. Each are not exclusive actions.
        public GuildianType GuildianType = GuildianType.All;

        private GuildianMovementTween movementTween;
        public GuildianMovementTween MovementTween
        {
            get
            {
                if (movementTween == null)
                {
                    // Created on first access and bound to this object's transform.
                    movementTween = new GuildianMovementTween(transform);
                }

                return movementTween;
            }
        }

        private GuildianAnimator _guildianAnimator;

        public GuildianAnimator GuildianAnimator
        {
            get
            {
                if (_guildianAnimator == null)
                {
                    _guildianAnimator = GetComponent<GuildianAnimator>();
                }

                return _guildianAnimator;
            }
        }

        private GuildianBarsShaderView _guildianBarShaderView;

        public GuildianBarsShaderView GuildianBarsShaderView
        {
            get
            {
                if (_guildianBarShaderView == null)
                {
                    _guildianBarShaderView = GetComponent<GuildianBarsShaderView>();
                }

                return _guildianBarShaderView;
            }
        }

        private Transform _transformRef;

        public Transform TransformRef
        {
            get
            {
                if (_transformRef == null)
                {
                    // Caches the transform so repeated reads skip the transform property.
                    _transformRef = transform;
                }

                return _transformRef;
            }
        }

        private bool uguiChecked = false;
        private bool _isUGUIBased;

        public bool IsUGUIBased
        {
            get
            {
                // A separate flag is needed because a bool cannot use null to mean "not checked
                // yet". The answer stays fixed after the first read, even if a RectTransform is
                // added later.
                if (!uguiChecked)
                {
                    _isUGUIBased = GetComponent<RectTransform>() != null;
                    uguiChecked  = true;
                }

                return _isUGUIBased;
            }
        }

        private BlobShadowCaster _blobShadowCaster = null;
        public BlobShadowCaster BlobShadowCaster
        {
            get
            {
                // UGUI objects always report no shadow caster, even if one is attached.
                if (IsUGUIBased)
                {
                    return null;
                }

                if (_blobShadowCaster == null)
                {
                    _blobShadowCaster = GetComponent<BlobShadowCaster>();
                }

                return _blobShadowCaster;
            }
        }

    }
}

/*
 * Holds one guildian's health and progress bar state and packs it into a single Color32 for a
 * shader controller to read. Each setter clamps its input to 0..1, or turns a bool into 0 or 255,
 * and does nothing when the value is unchanged. Otherwise it writes one byte channel of
 * ShaderPixelData and marks the view dirty. Only the first change while IsDirty is false raises
 * Updated, so several changes in a row produce one event. Nothing here clears IsDirty, so later
 * events depend on other code setting it back to false. Destroyed fires from OnDestroy with this
 * view.
 */
using System;
using UnityEngine;

namespace World.Zones.Guildians
{

    /// <summary>
    /// Unity adds a GuildianAnimator when this component is added, so the lazy getter below finds
    /// one through GetComponent.
    /// </summary>
    [RequireComponent(typeof(GuildianAnimator))]
    public class GuildianBarsShaderView : MonoBehaviour
    {
        
        #region Public Events

        /// <summary>
        /// Raised only when a setter changes a value while IsDirty is false, so it fires at most
        /// once until IsDirty is reset.
        /// </summary>
        public event Action Updated;
        /// <summary>
        /// Passes the destroyed instance, so a listener holding many views can tell which one to
        /// drop.
        /// </summary>
        public event Action<GuildianBarsShaderView> Destroyed;
        
        #endregion // Public Events
        
     
        #region Public Properties
        
        /// <summary>
        /// Set to true by dispatchUpdateIfNewlyDirty; no code in this class sets it back to false.
        /// </summary>
        [HideInInspector]
        public bool IsDirty = false;
        [HideInInspector]
        public bool IsRegistered = false;
        
        public GuildianAnimator GuildianAnimator
        {
            get
            {
                // The lookup result is cached; Unity's overloaded == also reports a destroyed
                // component as null, so the lookup runs again in that case.
                if (_guildianAnimator == null)
                {
                    _guildianAnimator = GetComponent<GuildianAnimator>();
                }
                
                return _guildianAnimator;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                // Gives null when the object has a plain Transform, as in the 3D mesh setup.
                return transform as RectTransform;
            }
        }

        public float NormalizedHealth
        {
            get
            {
                return _normalizedHealth;
            }
            set
            {
                float normalizedVal = value;

                // Clamp to 0..1, e.g. 1.4 becomes 1 and -0.2 becomes 0.
                if (normalizedVal < 0)
                {
                    normalizedVal = 0;
                }
                else if (normalizedVal > 1)
                {
                    normalizedVal = 1;
                }

                // Already normalized to that value;
                if (normalizedVal == _normalizedHealth)
                {
                    return;
                }

                // The equality check above compares the clamped value, so setting 1.4 when health
                // is already 1 changes nothing and raises no event.
                _normalizedHealth = normalizedVal;

                // Truncating cast: 0.5 * 255 = 127.5 becomes 127, while 1 gives 255 and 0 gives 0.
                ShaderPixelData.r = (byte)(_normalizedHealth * 255);

                dispatchUpdateIfNewlyDirty();
            }
        }

        /// <summary>
        /// Normalized progress of the progress bar (if applicable).
        /// </summary>
        public float NormalizedProgress
        {
            get
            {
                return _normalizedProgress;
            }
            set
            {
                float normalizedVal = value;

                if (normalizedVal < 0)
                {
                    normalizedVal = 0;
                }
                else if (normalizedVal > 1)
                {
                    normalizedVal = 1;
                }

                // Already normalized to that value;
                if (normalizedVal == _normalizedProgress)
                {
                    return;
                }

                _normalizedProgress = normalizedVal;

                // Same scaling in the G channel, e.g. 0.25 * 255 = 63.75 becomes 63.
                ShaderPixelData.g = (byte)(_normalizedProgress * 255);

                dispatchUpdateIfNewlyDirty();
            }
        }

        /// <summary>
        /// Whether the progress bar is visible (if applicable).
        /// </summary>
        public bool IsProgressVisible
        {
            get
            {
                return _isProgressVisible;
            }
            set
            {
                if (value == _isProgressVisible)
                {
                    return;
                }

                _isProgressVisible = value;

                // B is a full on/off byte rather than a fraction.
                ShaderPixelData.b = _isProgressVisible ? (byte)255 : (byte)0;

                dispatchUpdateIfNewlyDirty();
            }
        }

        /// <summary>
        /// Whether the health bar is visible (if applicable).
        /// </summary>
        public bool IsHealthBarVisible
        {
            get
            {
                return _isHealthBarVisible;
            }
            set
            {
                if (value == _isHealthBarVisible)
                {
                    return;
                }

                _isHealthBarVisible = value;

                // A is 255 when the health bar is shown and 0 when it is hidden.
                ShaderPixelData.a = _isHealthBarVisible ? (byte)255 : (byte)0;

                dispatchUpdateIfNewlyDirty();
            }
        }
        
        /// <summary>
        /// The pixel data that's fed into the pixel data texture. There's a
        /// redundancy here to help the shader not to hard-code animation bar
        /// shader parameters.
        /// 
        /// <list type="bullet">
        /// <item><description>R channel: normalized health.</description></item>
        /// <item><description>G channel: normalized progress (if applicable).</description></item>
        /// <item><description>B channel: progress bar visibility (if applicable).</description></item>
        /// <item><description>A channel: health bar visbility (if applicable).</description></item>
        /// </list>
        /// </summary>
        public Color32 ShaderPixelData = new Color32(0, 0, 0, 0);

        #endregion // Public Properties

        #region Private Members

        private GuildianAnimator _guildianAnimator;

        /// <summary>
        /// The backing fields start at 0 and false, matching the all-zero ShaderPixelData, so
        /// setting 0 or false on a fresh view is a no-op that raises nothing.
        /// </summary>
        private float _normalizedHealth;
        private float _normalizedProgress;
        private bool _isProgressVisible;
        private bool _isHealthBarVisible;

        #endregion // Private Members

        #region Private Functions
        
        /// <summary>
        /// Raises Updated only on the change from clean to dirty, so setting health, progress and
        /// visibility one after another produces one event.
        /// </summary>
        private void dispatchUpdateIfNewlyDirty()
        {
            if (!IsDirty)
            {
                IsDirty = true;
                
                if (Updated != null)
                {
                    Updated();
                }
            }
        }

        #endregion // Private Functions
        
        #region Overrides
        
        /// <summary>
        /// Unity calls this when the component or its GameObject is destroyed, letting listeners
        /// release the view.
        /// </summary>
        private void OnDestroy()
        {
            if (Destroyed != null)
            {
                Destroyed(this);
            }
        }
        
        #endregion // Overrides
    }
}

/*
 * Draws many animated views with one shared atlas material, giving each view one pixel of a square
 * lookup texture whose colour carries that view's shader data. Registering a view claims the first
 * free pixel and subscribes to its Updated and Destroyed events. Update, called each frame by the
 * owner, hides views whose timeout has passed and, when any view reported a change, copies dirty
 * views' data into the lookup texture and uploads it. Destroy tears down the views, the material
 * and the lookup texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimatedTexAtlas
{
	public class AnimatedTexAtlasController
	{
		public Texture2D LookUpTexture;

		private Texture2D atlasTexture;
		private int lookupTextureDimension;
		private int frameSize;
		private int animFPS;
		private float meshScale;

		private List<AnimatedTexAtlasView> allAtlasViews;
		/// <summary>
		/// Slot table indexed like lookUpPixels; a null entry marks a free slot.
		/// </summary>
		private AnimatedTexAtlasView[] pixelIndexToTexAtlasView;
		private Color32[] lookUpPixels;
		private bool isUpdateRequired;

		public AnimatedTexAtlasController (Texture2D atlasTexture, int lookupTextureDimension, int frameSize, float meshScale, int animFPS, string shaderName3D, int renderQueueOffset)
		{
			this.atlasTexture = atlasTexture;
			this.meshScale = meshScale;
			this.animFPS = animFPS;
			this.lookupTextureDimension = lookupTextureDimension;
			this.frameSize = frameSize;
			// The lookup texture must exist before buildMaterials binds it to the material.
			buildLookUpTexture ();
			buildMaterials (shaderName3D, renderQueueOffset);
		}

        public Material AtlasMaterial { get; private set; }

        public void Destroy()
        {
			// Iterates a copy, so the list may change if a view's Destroyed event runs
			// UnregisterTexAtlasAnim during the loop.
			foreach (AnimatedTexAtlasView v in allAtlasViews.ToArray())
			{
				GameObject.DestroyImmediate(v.gameObject);
			}

			GameObject.Destroy(AtlasMaterial);
			AtlasMaterial = null;

			GameObject.Destroy(LookUpTexture);
			LookUpTexture = null;

			pixelIndexToTexAtlasView = null;
			lookUpPixels = null;
			isUpdateRequired = false;
		}

		private void buildLookUpTexture ()
		{
			// For example a dimension of 16 gives 256 slots, so at most 256 views can be
			// registered at once.
			int count = lookupTextureDimension * lookupTextureDimension;
			allAtlasViews = new List<AnimatedTexAtlasView> (count);

			pixelIndexToTexAtlasView = new AnimatedTexAtlasView[count];
			lookUpPixels = new Color32[count];

			Color32 zero = new Color32 (0, 0, 0, 0);
			for (int i = 0; i < count; i++) {
				pixelIndexToTexAtlasView [i] = null;
				lookUpPixels [i] = zero;
			}

			LookUpTexture = new Texture2D (lookupTextureDimension, lookupTextureDimension, TextureFormat.ARGB32, false);
			LookUpTexture.wrapMode = TextureWrapMode.Clamp;
			// Point filtering and clamping let the shader read exactly one slot's pixel without
			// blending in neighbours.
			LookUpTexture.filterMode = FilterMode.Point;			
			LookUpTexture.SetPixels32 (lookUpPixels);
			LookUpTexture.Apply ();
		}

        private void buildMaterials(string shaderName3D, int renderQueueOffset)
        {
            AtlasMaterial = new Material(Shader.Find(shaderName3D));
            AtlasMaterial.SetTexture("_LookupTex", LookUpTexture);
			AtlasMaterial.SetFloat("_AnimFPS", animFPS);
			AtlasMaterial.SetFloat("_FrameSize", frameSize);
            AtlasMaterial.mainTexture = atlasTexture;
            // The offset is added to the shader's default render queue, not set as an absolute
            // value.
            AtlasMaterial.renderQueue += renderQueueOffset;
        }

		public void RegisterAnimatedTexAtlasView (AnimatedTexAtlasView animatedTexAtlasView)
		{
			if (animatedTexAtlasView.IsRegistered) 
			{
				throw new Exception ("Specified AnimatedTexAtlasView has already been registered with a AnimatedTexAtlasController.");
			}

			if (!allAtlasViews.Contains (animatedTexAtlasView)) 
			{
				animatedTexAtlasView.SetMaterialAndData (AtlasMaterial, frameSize, animFPS);
				animatedTexAtlasView.Updated += onTexAtlasImageUpdated;
				animatedTexAtlasView.Destroyed += UnregisterTexAtlasAnim;
				animatedTexAtlasView.IsRegistered = true;
				allAtlasViews.Add (animatedTexAtlasView);
				// The first free slot wins, so slots freed by unregistering are reused: with views
				// in slots 0, 1 and 2 and slot 1 freed, the next view takes slot 1.
				for (int i = 0; i < pixelIndexToTexAtlasView.Length; i++) 
				{
					if (pixelIndexToTexAtlasView [i] == null) {
						pixelIndexToTexAtlasView [i] = animatedTexAtlasView;
						animatedTexAtlasView.IsDirty = true;
						isUpdateRequired = true;
						// Tells the view its slot index along with the texture dimension and mesh
						// scale.
						pixelIndexToTexAtlasView[i].SetLookupIndex(i, lookupTextureDimension, meshScale);
						return;
					}
				}
				throw new Exception ("Max animation (pixel) count reached.");
			}
			throw new Exception ("TexAtlasAnimationImage instance has already been registered.");
		}

		public void UnregisterTexAtlasAnim (AnimatedTexAtlasView animatedTexAtlasView)
		{
			if (!animatedTexAtlasView.IsRegistered) {
				throw new Exception ("Specified AnimatedTexAtlasView has not been registered. Can't unregister.");
			}

			// Unsubscribes Destroyed even when the view is not in this controller's list.
			animatedTexAtlasView.Destroyed -= UnregisterTexAtlasAnim;

			if (!allAtlasViews.Contains (animatedTexAtlasView)) {
				return;
			}
			animatedTexAtlasView.IsRegistered = false;
			allAtlasViews.Remove (animatedTexAtlasView);
			animatedTexAtlasView.Updated -= onTexAtlasImageUpdated;
			for (int i = 0; i < pixelIndexToTexAtlasView.Length; i++) {
				if (pixelIndexToTexAtlasView [i] == animatedTexAtlasView) {
					pixelIndexToTexAtlasView [i] = null;
				}
			}
		}

		void onTexAtlasImageUpdated ()
		{
			isUpdateRequired = true;
		}

		public void Update (){
			for (int i = 0; i < allAtlasViews.Count; i++) {
				// -1 means no timeout is pending; otherwise the value is compared with Time.time,
				// in seconds.
				if (allAtlasViews[i].HideTimeoutSec != -1 && Time.time >= allAtlasViews[i].HideTimeoutSec) {
					allAtlasViews [i].HideTimeoutSec = -1;
					allAtlasViews [i].Hidden = true;
				}
			}
			if (!isUpdateRequired) {
				return;
			}

			// Cleared before copying, so a view that reports Updated afterwards triggers another
			// upload next frame.
			isUpdateRequired = false;
			for (int i = 0; i < pixelIndexToTexAtlasView.Length; i++) {
				if (pixelIndexToTexAtlasView [i] != null && pixelIndexToTexAtlasView [i].IsDirty) 
				{
					// Copies only dirty views and clears their flag, so unchanged slots keep their
					// last pixel.
					lookUpPixels [i] = pixelIndexToTexAtlasView [i].ShaderPixelData;
					pixelIndexToTexAtlasView [i].IsDirty = false;
				}
			}
			// The whole pixel buffer is uploaded at once, even if only one slot changed.
			LookUpTexture.SetPixels32 (lookUpPixels);
			LookUpTexture.Apply ();

		}
	}
}

/*
 * Maintains a 32×32 point-filtered lookup texture with one pixel per registered bars view. It
 * binds that texture and a bars mask texture to a material that must use one of the two Guildian
 * shaders. Each view claims the pixel at its animation's TextureLookupIndex. Registrations and
 * view Updated events mark work as pending, and Update copies each dirty view's pixel data and
 * uploads the texture once. Views unregister themselves through their Destroyed event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace World.Zones.Guildians {
	/*
	 * Updates a texture, lookUpTex, that is used by the Guildian Shader to find index into a secondary texture, the barsMaskTexture.
	 */
	public class GuildianBarsShaderController
	{
		private const string BARS_SHADER_LOOKUP_TEX_PROP = "_BarsLookUpTex";
		private const string BARS_SHADER_MASK_TEX_PROP = "_BarsTextureMaskRG";

		private Texture2D lookupTexture;

		private List<GuildianBarsShaderView> allGuildianBarsShaderViews;
		private GuildianBarsShaderView[] pixelIndexToBarsShaderView;
		private Color32[] lookUpPixels;
		private bool isUpdateRequired;

		public GuildianBarsShaderController(Material animatedTextureAtlasShaderMaterial, Texture2D barsMaskTextureRG)
		{
			// The shader is checked by name, and any other shader throws before the texture is
			// built.
			if(animatedTextureAtlasShaderMaterial.shader.name != "Guildian Shader" && animatedTextureAtlasShaderMaterial.shader.name != "Guildian Shader 3D")
			{
				throw new Exception("Specified material must use shader: Guildian Shader or Guildian Shader 3D.  Found " + animatedTextureAtlasShaderMaterial.shader.name);
			}

			buildLookUpTexture();
			setupMaterial(animatedTextureAtlasShaderMaterial, barsMaskTextureRG);

		}

		private void buildLookUpTexture()
		{
			allGuildianBarsShaderViews = new List<GuildianBarsShaderView>();

			// Index i maps to pixel (i % 32, i / 32), because SetPixels32 fills rows left to right
			// from the bottom row up; index 33 is x 1, y 1.
			pixelIndexToBarsShaderView = new GuildianBarsShaderView[32 * 32];
			lookUpPixels = new Color32[32 * 32];
			Color32 emptyColor = new Color32(0, 0, 0, 0);
			for (int i = 0; i < 32 * 32; i++)
			{
				pixelIndexToBarsShaderView[i] = null;
				lookUpPixels[i] = emptyColor;
			}

			lookupTexture = new Texture2D(32, 32, TextureFormat.RGBA32, false);
			lookupTexture.wrapMode = TextureWrapMode.Clamp;
			// Point filtering and clamping let the shader read each view's exact value, unblended
			// with its neighbours.
			lookupTexture.filterMode = FilterMode.Point;
			lookupTexture.SetPixels32(lookUpPixels);
			lookupTexture.Apply();
		}

		private void setupMaterial(Material barsShaderMaterial, Texture2D barsMaskTextureRG)
		{
			barsShaderMaterial.SetTexture(BARS_SHADER_LOOKUP_TEX_PROP, lookupTexture);
			barsShaderMaterial.SetTexture(BARS_SHADER_MASK_TEX_PROP, barsMaskTextureRG);
		}

		public void RegisterBarsShaderView(GuildianBarsShaderView guildianBarsShaderView)
		{
			// IsRegistered rejects a view held by any controller, while the list check covers this
			// controller's own list.
			if (guildianBarsShaderView.IsRegistered)
			{
				throw new Exception("Specified GuildianBarsShaderView has already been registered with a GuildianBarsShaderController.");
			}

			if (!allGuildianBarsShaderViews.Contains(guildianBarsShaderView))
			{
				guildianBarsShaderView.Updated += onBarsShaderViewUpdated;
				guildianBarsShaderView.Destroyed += UnregisterBarsShaderView;
				guildianBarsShaderView.IsRegistered = true;

				allGuildianBarsShaderViews.Add(guildianBarsShaderView);
				int lookUpIndex = guildianBarsShaderView.GuildianAnimator.TexAtlasAnimation.TextureLookupIndex;
				// Each lookup index can belong to only one view at a time.
				if (pixelIndexToBarsShaderView[lookUpIndex] != null)
				{
					throw new Exception("Couldn't find free look up index.");
				}

				pixelIndexToBarsShaderView[lookUpIndex] = guildianBarsShaderView;

				// Marking the view dirty makes the next Update write its pixel.
				guildianBarsShaderView.IsDirty = true;
				isUpdateRequired = true;

			}
			else
			{
				throw new Exception("GuildianBarsShaderView instance has already been registered.");
			}
		}

		public void UnregisterBarsShaderView(GuildianBarsShaderView guildianBarsShaderView)
		{
			if (!guildianBarsShaderView.IsRegistered)
			{
				throw new Exception("Specified GuildianBarsShaderView has not been registered. Can't unregister.");
			}
			// Destroyed is unsubscribed before the list check, so even a view missing from this
			// list loses the handler.
			guildianBarsShaderView.Destroyed -= UnregisterBarsShaderView;

			if (!allGuildianBarsShaderViews.Contains(guildianBarsShaderView))
			{
				return;
			}

			guildianBarsShaderView.IsRegistered = false;
			allGuildianBarsShaderViews.Remove(guildianBarsShaderView);
			guildianBarsShaderView.Updated -= onBarsShaderViewUpdated;

			int atlasIndex = guildianBarsShaderView.GuildianAnimator.TexAtlasAnimation.TextureLookupIndex;
			// Only the slot is cleared. The pixel's last color stays in lookUpPixels and the
			// texture until another view at this index writes it.
			pixelIndexToBarsShaderView[atlasIndex] = null;
		}

		private void onBarsShaderViewUpdated()
		{
			isUpdateRequired = true;
		}

		public void Update()
		{
			// The texture is uploaded at most once per call, and only if a registration or an
			// Updated event occurred since the last upload. Views not marked IsDirty keep their
			// previous pixel.
			if (!isUpdateRequired)
			{
				return;
			}
			isUpdateRequired = false;

			for (int curIndex = 0; curIndex < pixelIndexToBarsShaderView.Length; curIndex++)
			{
				if (pixelIndexToBarsShaderView[curIndex] != null && pixelIndexToBarsShaderView[curIndex].IsDirty)
				{
					lookUpPixels[curIndex] = pixelIndexToBarsShaderView[curIndex].ShaderPixelData;

					pixelIndexToBarsShaderView[curIndex].IsDirty = false;
				}
			}
			lookupTexture.SetPixels32(lookUpPixels);
			lookupTexture.Apply();
		}
	}
}

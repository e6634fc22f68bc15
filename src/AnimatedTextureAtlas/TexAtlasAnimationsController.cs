using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimatedTextureAtlas
{
	//Drives animated instances of a 1024 x 1024 atlas through a shared 32 x 32 lookup texture, one pixel per instance.
	public class TexAtlasAnimationsController
	{
		public const int NUM_ROWS = 16;
		public const int FRAMES_PER_ROW = 32;
		public Texture2D LookUpTexture = null;
		public Material AtlasMaterialUGUI {get; private set;}
		public Material AtlasMaterial3D {get; private set;}
		private Sprite atlasSprite = null;
		private int animFPS;

		public Sprite AtlasSprite  
		{
			get{ 
				if(atlasSprite == null) {
					atlasSprite = Sprite.Create(atlasTexture, new Rect(0, 0, atlasTexture.width, atlasTexture.height), Vector2.zero, 100f, 0, SpriteMeshType.FullRect);
				}
				return atlasSprite;
			}
		}

		private Texture2D atlasTexture = null;
		private List<TexAtlasAnimBase> allTexAtlasAnims;
		private TexAtlasAnimBase[] pixelIndexToTexAtlasAnims;
		private Color32[] lookUpPixels;
		private bool isUpdateRequired;

		//Init
		public TexAtlasAnimationsController (Texture2D atlasTexture, int animFPS, string uguiShaderName, string shaderName3D, int renderQueue3DOffset)
		{
			if (atlasTexture.width != TexAtlasAnimationConstants.ATLAS_DIMENSION || atlasTexture.height != TexAtlasAnimationConstants.ATLAS_DIMENSION) {
				throw new Exception ("Texture atlas width and height must = 1024");
			}

			this.animFPS = animFPS;
			this.atlasTexture = atlasTexture;
			buildLookUpTexture ();
			buildMaterials (uguiShaderName, shaderName3D, renderQueue3DOffset);
		}

		//Setup index<->data maps, initialize / populate the LookupTexture.
		private void buildLookUpTexture()
		{
			allTexAtlasAnims = new List<TexAtlasAnimBase>();

			pixelIndexToTexAtlasAnims = new TexAtlasAnimBase[TexAtlasAnimationConstants.LOOK_UP_PIXELS_COUNT];
			lookUpPixels = new Color32[TexAtlasAnimationConstants.LOOK_UP_PIXELS_COUNT];

			Color32 defaultPixColor = new Color32(0,0,0,0);
			for (int i = 0; i < TexAtlasAnimationConstants.LOOK_UP_PIXELS_COUNT; i++)
			{
				pixelIndexToTexAtlasAnims[i] = null;
				lookUpPixels[i] = defaultPixColor;
			}

            //32 x 32 lookup texture, one pixel per registered instance.
            LookUpTexture = new Texture2D(TexAtlasAnimationConstants.LOOK_UP_TEX_DIMENSION, TexAtlasAnimationConstants.LOOK_UP_TEX_DIMENSION, TextureFormat.ARGB32, false);
			LookUpTexture.wrapMode = TextureWrapMode.Clamp;
			LookUpTexture.filterMode = FilterMode.Point;

			LookUpTexture.SetPixels32(lookUpPixels);
			LookUpTexture.Apply();
		}

		//Currently jam in the desired 2d UGUI shader and a 3d shader, and the same shared lookup texture.  Nothing will be rendered before an instance is added.
		private void buildMaterials (string uiguiShaderName, string shaderName3D, int renderQueue3DOffset)
		{
			AtlasMaterialUGUI = new Material(Shader.Find(uiguiShaderName));
			AtlasMaterialUGUI.SetTexture("_LookupTex", LookUpTexture);
			AtlasMaterialUGUI.SetFloat("_AnimFPS", animFPS);

			//Configure the 3d material.
			AtlasMaterial3D = new Material (Shader.Find (shaderName3D));

			AtlasMaterial3D.SetTexture("_LookupTex", LookUpTexture);
			AtlasMaterial3D.SetFloat ("_AnimFPS", animFPS);
			AtlasMaterial3D.mainTexture = atlasTexture;
			AtlasMaterial3D.renderQueue += renderQueue3DOffset;
		}

		//Simple bookkeeping of added instances - controller will update the texture directly.
		public void RegisterTexAtlasAnim(TexAtlasAnimBase texAtlasAnimBase)
		{
			if (texAtlasAnimBase.IsRegistered) {
				throw new Exception ("Specified TexAtlasAnimationImage has already been registered with a TexAtlasAnimationsController.");
			}

			if (!allTexAtlasAnims.Contains (texAtlasAnimBase)) 
			{
				if (texAtlasAnimBase as TexAtlasAnimImage != null)
					(texAtlasAnimBase as TexAtlasAnimImage).SetMaterialAndSprite(AtlasMaterialUGUI, AtlasSprite);
				else
					(texAtlasAnimBase as TexAtlasAnimMeshRenderer).SetMaterial (AtlasMaterial3D);
				
				texAtlasAnimBase.Updated += onTexAtlasImageUpdated;
				texAtlasAnimBase.Destroyed += UnregisterTexAtlasAnim;
				texAtlasAnimBase.IsRegistered = true;
				allTexAtlasAnims.Add (texAtlasAnimBase);

				for (int i = 0; i < pixelIndexToTexAtlasAnims.Length; i++) {
					if (pixelIndexToTexAtlasAnims [i] == null) {
						pixelIndexToTexAtlasAnims [i] = texAtlasAnimBase;
						texAtlasAnimBase.IsDirty = true;
						isUpdateRequired = true;
						pixelIndexToTexAtlasAnims [i].SetLookupIndex (i, TexAtlasAnimationConstants.LOOK_UP_TEX_DIMENSION);
						return;
					}
				}

				throw new Exception ("Max animation (pixel) count reached.");
			}
			else
				throw new Exception ("TexAtlasAnimationImage instance has already been registered.");
		}

		//Simple bookkeeping of removed instances - controller will update the texture directly.
		public void UnregisterTexAtlasAnim(TexAtlasAnimBase texAtlasAnim)
		{
			if(!texAtlasAnim.IsRegistered)
			{
				throw new Exception("Specified TexAtlasAnimationImage has not been registered. Can't unregister.");
			}

			texAtlasAnim.Destroyed -= UnregisterTexAtlasAnim;

			if(!allTexAtlasAnims.Contains(texAtlasAnim))
			{
				return;
			}

			texAtlasAnim.IsRegistered = false;
			allTexAtlasAnims.Remove (texAtlasAnim);
			texAtlasAnim.Updated -= onTexAtlasImageUpdated;

			for (int i = 0; i < pixelIndexToTexAtlasAnims.Length; i++)
			{
				if (pixelIndexToTexAtlasAnims[i] == texAtlasAnim) 
				{
					pixelIndexToTexAtlasAnims[i] = null;
				}
			}
		}

		//Flag for update.  Can be optimized for more that 1 update in a frame - no need currently.
		private void onTexAtlasImageUpdated()
		{
			isUpdateRequired = true;
		}

		//Rebuilds lookuptex pixel array if anything is dirty then updates tex and applies.  Simple enough.
		public void Update()
		{
			if (!isUpdateRequired) return;

			isUpdateRequired = false;

			for (int i = 0; i < pixelIndexToTexAtlasAnims.Length; i++)
			{
				if (pixelIndexToTexAtlasAnims [i] != null && pixelIndexToTexAtlasAnims [i].IsDirty) {
					lookUpPixels [i] = pixelIndexToTexAtlasAnims [i].ShaderPixelData;
					pixelIndexToTexAtlasAnims [i].IsDirty = false;
				}
			}

			LookUpTexture.SetPixels32(lookUpPixels);
			LookUpTexture.Apply();
		}
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;

namespace AnimatedTextureAtlas
{
	[RequireComponent(typeof(Image))]
	public class TexAtlasAnimImage : TexAtlasAnimBase
	{
		private Image image = null;
		public Image Image {get{if(image == null){image =  GetComponent<Image>();} return image;}}

		//Release the shared material and sprite from the image.
		public override void OnDestroy()
		{
			base.OnDestroy ();

			if (image != null) {
				image.material = null;
				image.overrideSprite = null;
			}
		}

		public void SetMaterialAndSprite (Material atlasMaterial, Sprite atlasSprite)
		{
			if (atlasMaterial.shader == null) {
				throw new Exception ("Specified material missing shader.");
			}

			if(atlasSprite.packed) {
				throw new Exception ("Specified atlas sprite can't be tightly packed.");
			}

            Image.material = atlasMaterial;
			Image.overrideSprite = atlasSprite;
		}
			
		//The lookup index is passed to the shader through the z of the image's anchored position.
		public override void SetLookupIndex(int index, int lookUpTextureDimension)
		{
			textureLookupIndex = index;

			Vector3 pos = Image.rectTransform.anchoredPosition3D;
			pos.z = index;
			Image.rectTransform.anchoredPosition3D = pos;
		}
	}
}

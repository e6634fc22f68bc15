using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimatedTextureAtlas
{
	//Abstract base class for UI Image and MeshRenderer.
	public abstract class TexAtlasAnimBase : MonoBehaviour
	{
		//These are required by TexAtlasAnimationsController to track changes and update the lookup texture.
		[HideInInspector] 
		public bool IsDirty;
		[HideInInspector] 
		public bool IsRegistered;

		//Fired when the instance becomes dirty.  Listened to by TexAtlasAnimationsController.
		public event Action Updated;

		//Fired when the instance is destroyed.  Listened to by TexAtlasAnimationsController.
		public event Action<TexAtlasAnimBase> Destroyed;

		//Use to for bookeeping and to avoid collisions when marking instances as dirty and dispatching Updated events.
		private int row=-1;
		private int frameCount=-1;
		private bool flipped;

		//This is required by TexAtlasAnimationsController.
		public abstract void SetLookupIndex (int index, int lookUpTextureDimension);

		//This is required by TexAtlasAnimationsController.
		protected int textureLookupIndex;

		//Pixel written to the lookup texture for this instance.
		public Color32 ShaderPixelData = new Color32(0, 0, 0, 0);

		//Animations added to this instance, by name.  Names must be unique per instance.
		private Dictionary<string, TexAtlasAnimationData> nameToAnimationData = new Dictionary<string, TexAtlasAnimationData>();

		public int Row {
			set {
				if (value != row) {
					if (value >= TexAtlasAnimationsController.NUM_ROWS || value < 0)
						throw new Exception ("Animation rowns must be between 0 and " + (TexAtlasAnimationsController.NUM_ROWS - 1) + " inclusive.");

					ShaderPixelData.r = value == TexAtlasAnimationsController.NUM_ROWS - 1 ? (byte)255 : (byte)((value / (float)TexAtlasAnimationsController.NUM_ROWS) * 256);
					row = value;
					dispatchUpdateIfNewlyDirty ();
				} 
			}
			get {
				return row;
			}
		}

		public int FrameCount {
			set {
				if (value != frameCount) {
					if (value < 1 || value > TexAtlasAnimationsController.FRAMES_PER_ROW)
						throw new Exception ("Animation frame count must be between 1 and " + TexAtlasAnimationsController.FRAMES_PER_ROW + " inclusive.");

					ShaderPixelData.g = value == TexAtlasAnimationsController.FRAMES_PER_ROW ? (byte)255 : (byte)((value / (float)TexAtlasAnimationsController.FRAMES_PER_ROW) * 256);
					frameCount = value;
					dispatchUpdateIfNewlyDirty ();
				}
			}
			get {
				return frameCount;
			}
		}

		public bool Flipped {
			set {
				if(value != flipped) {
					ShaderPixelData.b = value ? (byte)255 : (byte)0;
					flipped = value;
					dispatchUpdateIfNewlyDirty ();
				}
			}
			get {
				return flipped;
			}
		}

		private void dispatchUpdateIfNewlyDirty ()
		{
			if (!IsDirty) {
				IsDirty = true;
				if (Updated != null)
					Updated ();
			}
		}

		public int TextureLookupIndex {
			get { 
				return textureLookupIndex;
			}
		}

		public void AddAnimations (TexAtlasAnimationData[] animations)
		{
			for (int i = 0; i < animations.Length; i++) {
				AddAnimation (animations [i]);
			}
		}

		public void AddAnimation(TexAtlasAnimationData animationData)
		{
			if(nameToAnimationData.ContainsKey(animationData.Name))
			{
				throw new Exception("Entry for TexAtlasAnimatioData with name " + animationData.Name + " already exists.");
			}

			nameToAnimationData.Add(animationData.Name, animationData);
		}

		public void ClearAnimations ()
		{
			nameToAnimationData.Clear ();
		}

		public void PlayAnimationByName(string name)
		{
			if(!nameToAnimationData.ContainsKey(name))
			{
				Debug.LogError("TexAtlasAnimationImage doesn't contain an entry for animation named: " + name + ".  Ignoring...");
				return;
			}

			TexAtlasAnimationData data = nameToAnimationData[name];

			Row = data.StartRow;
			FrameCount = data.FrameCount;
		}

		//Notifies listeners so that destroyed instances are unregistered, then drops all listeners and animations.
		public virtual void OnDestroy()
		{
			if (Destroyed != null) {
				Destroyed (this);
				Destroyed = null;
			}

			Updated = null;

			nameToAnimationData.Clear ();
		}
	}
}

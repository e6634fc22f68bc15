using System;
using UnityEngine;
using System.Collections.Generic;

namespace AnimatedTexAtlas
{
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class AnimatedTexAtlasView : MonoBehaviour
	{
		//Pixel written to the lookup texture for this instance.
		public Color32 ShaderPixelData = new Color32(0, 0, 0, 0);

		//Time at which the instance should be hidden, when AtlasAnimationData.HideOnComplete == true for the datum being played on this instance.
		//-1 when no hiding is pending.
		[HideInInspector] 
		public float HideTimeoutSec;

		//Used by the controller to track changes and update the lookup texture.
		[HideInInspector] 
		public bool IsDirty;
		[HideInInspector] 
		public bool IsRegistered;

		//Fired when the instance becomes dirty.
		public event Action Updated;

		//Fired when the instance is destroyed.
		public event Action<AnimatedTexAtlasView> Destroyed;

		//Use to for bookeeping and to avoid collisions when marking instances as dirty and dispatching Updated events.
		private byte startframeindex;
		private byte endFrameIndex;
		private bool flipped;
		private bool hidden;

		//Set via SetMaterialAndData().
		public int FrameSize{get; private set;}
		public int NumFramesPerRow {get; private set;}
		public int NumFrames {get; private set;}
		private int fps = -1;

		//Index of this instance's pixel in the lookup texture.
		public int TextureLookupIndex {get; private set;}

		//Animations added to this instance, by name.  Names must be unique per instance.
		private Dictionary<string, AtlasAnimationData> nameToAnimationData = new Dictionary<string, AtlasAnimationData>();

		//Used when HideOnCompleted == true.  Nomalized (0-1) ratio of a frame's duration that the animation will be shown before hiding.
		private const float HIDE_FRAME_TIME_RATIO = 0.9f;

		//Used for randomizing position in animation if PlayFromBeginning == false.
		private const int NUM_RANDOM_ANIM_OFFSETS = 1000;
		private static float[] NormalziedRandomAnimOffsets;
		private static int randomAnimOffsetIndex;

		public int Fps {
			get {
				if (fps == -1)
					throw new Exception ("Must call SetMaterialAndData first");

				return fps;
			}
		}

		public byte Startframeindex {
			set {
				if (value != startframeindex || ShaderPixelData.r == 0) {
					if (value >= NumFrames || value < 0)
						throw new Exception ("Animation start frame must be between 0 and " + (NumFrames - 1) + " inclusive.");

					ShaderPixelData.r = value == NumFrames - 1 ? (byte)255 : (byte)(((float)(value+1) / NumFrames) * 255);
					startframeindex = value;
					dispatchUpdateIfNewlyDirty ();
				} 
			}
			get {
				return startframeindex;
			}
		}

		public byte EndFrameIndex {
			set {
				if (value != endFrameIndex) {
					if (value >= NumFrames || value < 0)
						throw new Exception("Animation end frame must be between 0 and " + (NumFrames - 1) + " inclusive.");

					ShaderPixelData.g = value == NumFrames - 1 ? (byte)255 : (byte)(((float)(value+1) / NumFrames) * 255);
					endFrameIndex = value;
					dispatchUpdateIfNewlyDirty ();
				} 
			}
			get {
				return endFrameIndex;
			}
		}

		public bool Flipped {
			set {
				if(!hidden)
				{
					flipped = value;
					ShaderPixelData.b = flipped ? (byte)64 : (byte)0;
					dispatchUpdateIfNewlyDirty ();
				}
			}
			get {
				return flipped;
			}
		}

		public bool Hidden {
			set {
				hidden = value;

				if(!hidden) 
					Flipped = flipped;
				else
				{
					ShaderPixelData.b = 255; 
					dispatchUpdateIfNewlyDirty ();
				}
			}

			get{return hidden;}
		}

		private MeshFilter _meshFilter = null;
		public MeshFilter MeshFilter {
			get {
				if (_meshFilter == null) {
					_meshFilter = GetComponent<MeshFilter> ();
				}
				return _meshFilter;
			}
		}

		private MeshRenderer _meshRenderer = null;
		public MeshRenderer MeshRenderer {
			get {
				if (_meshRenderer == null) {
					_meshRenderer = GetComponent<MeshRenderer> ();
				}
				return _meshRenderer;
			}
		}
			
		//Required - Initialization of vars.
		private void Awake()
		{
			HideTimeoutSec = -1;
		}

		private void dispatchUpdateIfNewlyDirty ()
		{
			if (!IsDirty) {
				IsDirty = true;
				if (Updated != null)
					Updated ();
			}
		}

		//Required
		public virtual void OnDestroy()
		{
			if (Destroyed != null)
			{
				Destroyed(this);
				Destroyed = null;
			}

			Updated = null;

			nameToAnimationData.Clear ();

			NormalziedRandomAnimOffsets = null;

			Destroy(MeshFilter.sharedMesh);
			MeshRenderer.material = null;
		}

		//Required
		public void SetMaterialAndData(Material material, int frameSize, int fps)
		{
			MeshRenderer.material = material;
			FrameSize = frameSize;
			NumFramesPerRow = material.mainTexture.width / FrameSize;
			NumFrames = NumFramesPerRow * NumFramesPerRow;
			this.fps = fps;
		}
            
		//Animations define start and end frame ranges to play on a cycle.  Add animations to the instance here and call PlayAnimationByName to cycle through.
		public void AddAnimations (AtlasAnimationData[] animations)
		{
			for (int i = 0; i < animations.Length; i++) {
				AddAnimation (animations [i]);
			}
		}

		public void AddAnimation(AtlasAnimationData animationData)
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

		public void PlayAnimationByName(string name, bool forceFromBeginning = false)
		{
			if(!nameToAnimationData.ContainsKey(name))
			{
				Debug.LogError("TexAtlasAnimationImage doesn't contain an entry for animation named: " + name + ".  Ignoring...");
				return;
			}

			AtlasAnimationData data = nameToAnimationData[name];

			//This has to be set bofore PlayFromBeginning check.
			Startframeindex = data.StartFrameIndex;
			EndFrameIndex = data.EndFrameIndex;

			if (Hidden) {
				Hidden = false;
			}

			int numFrames = data.EndFrameIndex - data.StartFrameIndex + 1;

			if (data.PlayFromBeginning || forceFromBeginning) {
				float playDuration = (float)numFrames / Fps;
				float ratio = Time.timeSinceLevelLoad / playDuration;
				float frc = ratio - (int)ratio;
				ShaderPixelData.a = (byte)(frc*256);
				dispatchUpdateIfNewlyDirty ();
			}
			else
			{
				ShaderPixelData.a = (byte)(getNormalizedRandomAnimOffset () * 256);
			}

			if (data.HideOnComplete) {
				HideTimeoutSec = Time.time + (float)numFrames / Fps * HIDE_FRAME_TIME_RATIO;
			} else
				HideTimeoutSec = -1;
		}

		//The index of the instance, mapped to texcoord 2 of its mesh, is used to look up the pixel values in the shared lookup texture which drive the shader.
		public void SetLookupIndex(int index, int lookUpTextureDimension, float meshScale)
		{
			TextureLookupIndex = index;

			//The mesh is only created on the first call; later calls just update the index.
			if (_meshFilter == null) {
				MeshFilter.mesh = createQuadMesh (index, lookUpTextureDimension, meshScale);
			}
		}

		//Mesh creator.
		private Mesh createQuadMesh(float uv2Index, int lookUpTextureDimension, float meshScale)
		{	
			Mesh quadMesh = new Mesh ();

			Vector3[] verts = new Vector3[] 
			{ 
				new Vector3 (0.5f, 1, 0) * meshScale,
				new Vector3 (0.5f,  0, 0) * meshScale,
				new Vector3 (-0.5f,  1, 0) * meshScale,
				new Vector3 (-0.5f,  0, 0) * meshScale,
			};

			Vector2[] uvs = new Vector2[]
			{
				new Vector2 (1, 1),
				new Vector2 (1, 0),
				new Vector2 (0, 1),
				new Vector2 (0, 0)
			};

			int numPixels = lookUpTextureDimension * lookUpTextureDimension;

			if (uv2Index > numPixels - 1) {
				throw new Exception ("uv2Index must be < " + (numPixels));
			}

			float normalizedIndex = ((uv2Index + 1) / (numPixels));
			Vector2[] uvs2 = new Vector2[]
			{
				new Vector2 (normalizedIndex, normalizedIndex),
				new Vector2 (normalizedIndex, normalizedIndex),
				new Vector2 (normalizedIndex, normalizedIndex),
				new Vector2 (normalizedIndex, normalizedIndex),
			};

			int[] tris = new int[] { 0, 1, 2, 2, 1, 3 };

			quadMesh.vertices = verts;
			quadMesh.uv = uvs;
			quadMesh.uv2 = uvs2;
			quadMesh.triangles = tris;

			return quadMesh;
		}

		//Randomize animation playback for instances created during frames at the same time.  Otherwise they loop in-phase, which looks bad.
		private static float getNormalizedRandomAnimOffset()
		{
			//Initalize if needed.
			if (NormalziedRandomAnimOffsets == null) {
				NormalziedRandomAnimOffsets = new float[NUM_RANDOM_ANIM_OFFSETS];

				for (int i = 0; i < NUM_RANDOM_ANIM_OFFSETS; i++) {
					NormalziedRandomAnimOffsets [i] = UnityEngine.Random.value;
				}
			}

			randomAnimOffsetIndex++;

			if (randomAnimOffsetIndex == NormalziedRandomAnimOffsets.Length) 
				randomAnimOffsetIndex = 0;

			return NormalziedRandomAnimOffsets [randomAnimOffsetIndex];
		}
	}
}

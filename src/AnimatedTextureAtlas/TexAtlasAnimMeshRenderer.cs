using System;
using UnityEngine;

namespace AnimatedTextureAtlas
{
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class TexAtlasAnimMeshRenderer : TexAtlasAnimBase
	{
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

		[HideInInspector] 
		public float BakedScale = 8;

		private Mesh createQuadMesh(float uv2Index, int lookUpTextureDimension)
		{
			Mesh quadMesh = new Mesh ();

			Vector3[] verts = new Vector3[]
			{
				new Vector3 (0.5f, 1, 0) * BakedScale,
				new Vector3 (0.5f,  0, 0) * BakedScale,
				new Vector3 (-0.5f,  1, 0) * BakedScale,
				new Vector3 (-0.5f,  0, 0) * BakedScale,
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
				throw new Exception ("uv2Index must be < 255");
			}

			float normalizedIndex = ((uv2Index + 1) / numPixels);
			Vector2[] uvs2 = new Vector2[]
			{
				new Vector2 (normalizedIndex, normalizedIndex),
				new Vector2 (normalizedIndex, normalizedIndex),
				new Vector2 (normalizedIndex, normalizedIndex),
				new Vector2 (normalizedIndex, normalizedIndex),
			};

			int[] tris = new int[]{ 0, 1, 2, 2, 1, 3 };

			quadMesh.vertices = verts;
			quadMesh.uv = uvs;
			quadMesh.uv2 = uvs2;
			quadMesh.triangles = tris;

			return quadMesh;
		}

		public override void OnDestroy()
		{
			base.OnDestroy ();
		}

		public void SetMaterial(Material material)
		{
			MeshRenderer.material = material;
		}
			
		//The index of the instance, mapped to texcoord 2 of its mesh, is used to look up the pixel values in the shared lookup texture which drive the shader.
		public override void SetLookupIndex(int index, int lookUpTextureDimension)
		{
			textureLookupIndex = index;

			//The mesh is only created on the first call.
			if (_meshFilter == null) {
				MeshFilter.mesh = createQuadMesh (index, lookUpTextureDimension);
			}
		}
	}
}

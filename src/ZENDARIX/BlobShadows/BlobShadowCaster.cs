/*
 * Gives an object a blob shadow. Start loads the shadow prefab from Resources, clones it as a
 * hidden child on the shadow layer, and looks for a BlobShadowCam; SetBlobShadowCam can also
 * supply the camera later. Once a camera is known, Update shows the clone and sets the camera's
 * CastersChanged flag when the clone first appears, when its layer was changed elsewhere, or when
 * the object moves. ScaleX and ScaleZ edits are copied to the clone every frame.
 */
using UnityEngine;

namespace ZENDARIX.BlobShadows
{
    public class BlobShadowCaster : MonoBehaviour
    {
        public Vector3 LocalRotation;
        public Vector3 LocalPosition;
        public float ScaleX = 1f;
        public float ScaleZ = 1f;

        
        private GameObject shadowGeoGo;
        private BlobShadowCam blobShadowCam; 
        private Vector3 previousPos;
        private Transform transformRef;
        private float prevScaleX;
        private float prevScaleZ;
        private bool geoVisible;
        private int shadowLayer;

        /// <summary>
        /// FindObjectOfType returns null when no camera exists, so the caster stays hidden and idle
        /// until SetBlobShadowCam supplies one.
        /// </summary>
        private void Start()
        {
            var shadowGeo = Resources.Load<Renderer>($"{BlobShadowConstants.BLOB_SHADOW_RESOURCE_FOLDER}/{BlobShadowConstants.SHADOW_GEO}");
            onGeoLoaded(shadowGeo);
            blobShadowCam = GameObject.FindObjectOfType<BlobShadowCam>();

            transformRef = this.transform;
            prevScaleX = this.ScaleX;
            prevScaleZ = this.ScaleZ;
        }

        private void onGeoLoaded(Renderer asset)
        {
            if (this.gameObject == null)
            {
                return;
            }

            // A missing layer makes this throw, so Start stops and no clone is made.
            shadowLayer = LayerMask.NameToLayer(BlobShadowConstants.BLOB_SHADOW_LAYER_NAME);
            if (shadowLayer == -1)
            {
                throw new System.Exception($"Missing layer named {BlobShadowConstants.BLOB_SHADOW_LAYER_NAME}");
            }

            shadowGeoGo = GameObject.Instantiate(asset.gameObject);
            shadowGeoGo.layer = shadowLayer;
            shadowGeoGo.transform.SetParent(this.transform, false);
            shadowGeoGo.name = "BlobShadowCasterGeo";
            // Only X and Z take the caster's scale, and Y keeps the prefab's own value. Rotation
            // and position are applied only here, so later edits to LocalRotation or LocalPosition
            // have no effect.
            var localYScale = shadowGeoGo.transform.localScale.y;
            shadowGeoGo.transform.localScale = new Vector3(ScaleX, localYScale, ScaleZ);
            shadowGeoGo.transform.localRotation = Quaternion.Euler(LocalRotation);
            shadowGeoGo.transform.localPosition = LocalPosition;
            shadowGeoGo.SetActive(false);
        }

        public void SetBlobShadowCam(BlobShadowCam blobShadowCam)
        {
            if (this.gameObject == null)
            {
                return;
            }
            this.blobShadowCam = blobShadowCam;
         
        }

        private void Update()
        {
            if (blobShadowCam == null)
            {
                return;
            }

            if (shadowGeoGo == null)
            {
                return;
            }
            
            if (blobShadowCam != null && geoVisible == false)
            {
                shadowGeoGo.SetActive(true);
                blobShadowCam.CastersChanged = true;
                geoVisible = true;
            }

            if (shadowGeoGo.layer != shadowLayer)
            {
                blobShadowCam.CastersChanged = true;
                shadowGeoGo.layer = shadowLayer;
            }

            if (prevScaleX != this.ScaleX || prevScaleZ != this.ScaleZ)
            {
                var localYScale = shadowGeoGo.transform.localScale.y;
                shadowGeoGo.transform.localScale = new Vector3(ScaleX, localYScale, ScaleZ);
                prevScaleX = ScaleX;
                prevScaleZ = ScaleZ;
            }

            // previousPos starts at zero, so the first frame at any other position also raises the
            // flag.
            if (transformRef.position != previousPos)
            {
                blobShadowCam.CastersChanged = true;
                previousPos = transformRef.position;
            }
        }
       
    }
}

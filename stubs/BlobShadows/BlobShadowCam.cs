// Stand-in for ZENDARIX Blob Shadows' BlobShadowCam (ZENDARIX.BlobShadows): the camera that redraws the shadow layer when a caster flags a change; the stand-in counts the visible casters at each redraw.
using UnityEngine;

namespace ZENDARIX.BlobShadows
{
	public class BlobShadowCam : MonoBehaviour
	{
		public bool CastersChanged;

		// Stand-in state: how many times the shadows were redrawn and how many shadow objects the last redraw saw.
		public int Redraws;
		public int CasterCount;

		private void LateUpdate()
		{
			if (!CastersChanged)
			{
				return;
			}
			CastersChanged = false;
			Redraws++;
			int layer = LayerMask.NameToLayer("BlobShadows");
			CasterCount = 0;
			foreach (var renderer in FindObjectsOfType<Renderer>())
			{
				if (renderer.gameObject.layer == layer && renderer.gameObject.activeInHierarchy)
				{
					CasterCount++;
				}
			}
		}
	}
}

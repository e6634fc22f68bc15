/*
 * A MonoBehaviour that only exposes one public Transform, AdditionalItemContainer, which can be
 * assigned in the Unity inspector.
 */
using UnityEngine;

namespace UI.FirstTimeItem
{
	public class AdditionalItemView : MonoBehaviour
	{
		public Transform AdditionalItemContainer;
	}
}

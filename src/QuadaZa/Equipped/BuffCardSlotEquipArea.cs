using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuadaZa.Equipped
{
	/// <summary>
	/// This view represents the area that is interactable by the player to EquipArea a BuffCard (and there ItemCardView).
	/// </summary>
	public class BuffCardSlotEquipArea : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerEnterHandler,
		IPointerExitHandler, IPointerClickHandler
	{
		/// <summary>
		/// Invoked when the player selects the EquipArea area.
		/// </summary>
		public event Action Selected;

		/// <summary>
		/// Invoked when the player deselects the EquipArea area.
		/// </summary>
		public event Action Deselected;

		/// <summary>
		/// Invoked when the player holds on the EquipArea beyond the SnapTimeSec.
		/// </summary>
		public event Action Snapped;

		/// <summary>
		/// Invoked the instant the player moves the finger again after snapping (or had intentions to snap).
		/// </summary>
		public event Action Unsnapped;

		/// <summary>
		/// Invoked when the player specifically clicks the EquipArea to remove the BuffCardView currently in the Slot.
		/// </summary>
		public event Action Ejected;
        
		[HideInInspector] public float SnapTimeSec = .3f;

		private const float EJECT_TIME_SEC = .2f;

		private bool ejecting;
		private float ejectTime;
		private bool selected;
		private bool snapped;
		private bool snappable;
		private float snapTimeElapsed;
		private Vector3 previousTouchPosition;

		/// <summary>
		/// Implementation from IPointerEnterHandler.  Default raycast behavior, used to determine if player has chosen to check this block or has selected
		/// any other blocks.
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (eventData.dragging)
			{
				if (Selected != null)
				{
					snappable = true;
					selected = true;
					Selected();
				}
			}
		}

		/// <summary>
		/// Implementation from IPointerExitHandler.  Default raycast behavior, used to determine if player is checking this block or has left this block.
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerExit(PointerEventData eventData)
		{
			selected = false;
			ejecting = false;
			if (eventData.dragging)
			{
				if (Deselected != null)
				{
					Deselected();
				}
			}
		}

		/// <summary>
		/// Implementation from IPointerDownHandler.  Default raycast behavior, used to intialize backdoor EJECT method.
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerDown(PointerEventData eventData)
		{
			ejecting = true;
			ejectTime = Time.time + EJECT_TIME_SEC;
		}

		/// <summary>
		/// Implementation from IPointerClickHandler.  Default raycast behavior, used to terminate EJECT method.  We must catch this on "click", outside of PointerDown
		/// in order for the dev override to work seamlessly.
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerClick(PointerEventData eventData)
		{
			ejecting = false;
		}

		private void Update()
		{
			if (!selected && !ejecting)
			{
				return;
			}

			Vector3 currentPosition = new Vector3();
			if (Utils.TouchSupport.IsMobileTouchSupported())
			{
				if (Input.touches.Length > 0)
				{
					currentPosition = Input.touches[0].position;
				}
			}
			else
			{
				currentPosition = Input.mousePosition;
			}

			if (currentPosition == previousTouchPosition)
			{
				if (ejecting)
				{
					if (Time.time >= ejectTime)
					{
						snappable = false;
						ejecting = false;
						if (Ejected != null)
						{
							Ejected();
						}
						selected = true;
						if (Selected != null)
						{
							Selected();
						}
					}
					return;
				}
				if (selected)
				{
					if (!snapped)
					{
						if (snappable)
						{
							snapTimeElapsed += Time.deltaTime;
							if (snapTimeElapsed >= SnapTimeSec)
							{
								snapped = true;
								snapTimeElapsed -= SnapTimeSec;
								if (Snapped != null)
								{
									Snapped();
								}
							}
						}
					}
				}
			}
			else if (currentPosition != previousTouchPosition)
			{
				previousTouchPosition = currentPosition;
				if (ejecting)
				{
					ejectTime = Time.time + EJECT_TIME_SEC;
					return;
				}
				
				snapTimeElapsed = 0f;
				if (snapped)
				{
					snapped = false;
					if (Unsnapped != null)
					{
						Unsnapped();
					}
				}
				
			}
		}
	}
}

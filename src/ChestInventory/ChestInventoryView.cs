/*
 * One chest tile in the inventory grid: name and count labels, a button, and a 3D chest mesh
 * parented into MeshContainer. Each time it is enabled, and whenever it is re-enabled or asked to,
 * it drops the mesh from a height back to its resting local position. The button stays
 * non-interactable until that drop finishes, then DropCompleted fires. Clicks are forwarded
 * through ChestInventoryViewClicked.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UI;
using Inventory.Chests;

namespace ChestInventory
{
    public class ChestInventoryView : MonoBehaviour
    {
		/// <summary>
		/// The first drop after enabling starts after a random delay between 0 and this many
		/// seconds.
		/// </summary>
		private const float DROP_FIRST_TIME_RANDOM_DELAY_MAX_SEC = 0.5f;
		private const float DROP_TWEEN_Y = 40f;
		private const float DROP_TWEEN_TIME_SEC = 0.5f;

		public TextMeshProUGUI NameText;
        public TextMeshProUGUI CountText;
        public Button Button;

		[HideInInspector] public ChestView CurrentChestView;
		[HideInInspector] public string ID;

		[HideInInspector] public bool IsActive = true;

		[SerializeField]private Transform MeshContainer;

		public event System.Action<ChestInventoryView> DropCompleted;
        public event System.Action<ChestInventoryView> ChestInventoryViewClicked;
		
		private Vector3 dropTweenDestination;
		private Tweener dropTween;

		void Awake()
		{
			Button.onClick.AddListener(onButtonClicked);
		}

        public void Init(ChestView chestView, string ID, string name, int count)
		{
			CurrentChestView = chestView;
			// worldPositionStays false keeps the mesh's local placement inside MeshContainer,
			// which the drop tween later uses as its resting point.
			chestView.transform.SetParent(MeshContainer, false);

			this.ID = ID;
			NameText.text = name;
			CountText.text = count.ToString();
            
		}
		
		void OnEnable()
		{
			StartCoroutine(doDropTweenAfterDelay(Random.Range(0f, DROP_FIRST_TIME_RANDOM_DELAY_MAX_SEC)));
		}

		public void PlayDropAnimation()
		{
			// A drop that is still running is killed first, so two tweens never move the mesh at
			// once.
			if (dropTween != null && dropTween.IsActive())
			{
				dropTween.Kill();
				dropTween = null;
			}
			
			playDropTweenImmediate();
		}

		private IEnumerator doDropTweenAfterDelay(float delaySec = 0f)
		{
			// Locks the button during the random wait as well, not only during the tween itself.
			Button.interactable = false;
			
			yield return new WaitForSeconds(delaySec);
			
			playDropTweenImmediate();
		}

		private void playDropTweenImmediate()
		{
			// Retired views (IsActive false) and views whose Init has not run yet do nothing.
			if (IsActive && CurrentChestView != null)
			{
				Button.interactable = false;
				CurrentChestView.gameObject.SetActive(true);

				// The current local position is the landing point. The mesh is lifted to y = 40
				// and tweened back down over 0.5 s with a cubic ease-in.
				dropTweenDestination = CurrentChestView.transform.localPosition;
					
				CurrentChestView.transform.localPosition = new Vector3(dropTweenDestination.x, DROP_TWEEN_Y, dropTweenDestination.z);
				dropTween = CurrentChestView.transform.DOLocalMove(dropTweenDestination, DROP_TWEEN_TIME_SEC);
				dropTween.SetEase(Ease.InCubic);
				dropTween.OnComplete(onDropCompleted);
			}	
		}
		
		private void onDropCompleted()
		{
			Button.interactable = true;

			if(DropCompleted != null)
            {
                DropCompleted(this);
            }
		}

		public void SetInteractable(bool interactable)
		{
			// Repeat calls with the same value return early, so the event subscriptions managed by
			// the controller stay in step with the state.
			if(interactable == IsActive)
				return;
			
			IsActive = interactable;
			
			// Both the chest mesh and the button object are hidden or shown. Re-enabling also
			// replays the drop, which keeps the button locked until it lands.
			CurrentChestView.gameObject.SetActive(interactable);
			Button.gameObject.SetActive(interactable);
			
			if(interactable == true)
			{
				playDropTweenImmediate();
			}
		}

		private void onButtonClicked()
		{
			if(ChestInventoryViewClicked != null)
			{
				ChestInventoryViewClicked(this);
			}
		}
    }
}

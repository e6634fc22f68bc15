/*
 * Plain holder of a summary row's name and amount texts and its three per-type mesh containers.
 */
using TMPro;
using UnityEngine;

namespace UI.Store
{
    public class PurchasedItemView : MonoBehaviour
    {
        public TextMeshProUGUI ItemNameText;
        public Transform ChestContainer;
        public Transform CardContainer;
        public Transform CurrencyContainer;
        public TextMeshProUGUI AmountText;
    }
}

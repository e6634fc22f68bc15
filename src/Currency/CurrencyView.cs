/*
 * Marks a currency prefab, and RESOURCE_PATH is the Resources folder prefix that a currency code
 * is appended to.
 */
using UnityEngine;

namespace Currency
{
    public class CurrencyView : MonoBehaviour
    {
        public const string RESOURCE_PATH = "Currency/";
    }
}

/*
 * A contract for objects that respond to dialogue input by handling a request for the next line.
 */
using UnityEngine.Events;

namespace Fungus
{
    /// <summary>
    /// Public interface for dialog input events
    /// </summary>
    public interface IDialogInputListener
    {
        void OnNextLineEvent();
    }

}

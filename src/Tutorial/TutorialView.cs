/*
 * Holds the Fungus flowchart whose blocks TutorialController runs, and turns reward calls into
 * events that the controller handles.
 */
using Fungus;
using System;
using UnityEngine;

namespace Tutorial
{
  public class TutorialView : MonoBehaviour
  {
    public const string VIEW_PREFAB_NAME = "TutorialView";

    public Flowchart flowchart;

    public event Action<int> GrantPlayerRewardCurrency;
    public event Action<string> GrantPlayerRewardItem;

    public void GrantRewardCurrency(int amount)
    {
      // With no subscriber, the call does nothing.
      if(GrantPlayerRewardCurrency != null)
      {
        GrantPlayerRewardCurrency(amount);
      }
    }

    public void GrantRewardItem(string itemID)
    {
      // As with currency, the call is dropped when nobody is subscribed.
      if(GrantPlayerRewardItem != null)
      {
        GrantPlayerRewardItem(itemID);
      }
    }
  }
}

/*
 * Scene component that triggers its serialized tutorial step through StartTutorialDispatcher,
 * once, one frame after it starts.
 */
using System.Collections;
using UnityEngine;
using DIFramework;

namespace Tutorial
{
  public class StartTutorialView : MonoBehaviour
  {
    [SerializeField]
    private int tutorialStepID;

    private IEnumerator Start()
    {
      // Defers the container lookup and the dispatch by one frame, until after the scene's first
      // round of Start calls.
      yield return null;

      StartTutorialDispatcher startTutorialDispatcher = AppContext.Container.GetRegisteredInstance<StartTutorialDispatcher>();
      startTutorialDispatcher.OnStart(tutorialStepID);
    }
  }
}

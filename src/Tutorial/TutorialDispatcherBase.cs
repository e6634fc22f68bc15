/*
 * Base class for dispatchers. It holds the dispatcher's action models and the player's tutorial
 * progress, and raises matched models through an event that TutorialController subscribes to.
 */
using Player;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
	public abstract class TutorialDispatcherBase
	{
    /// <summary>
    /// Names each subclass's own subfolder of action model assets.
    /// </summary>
    public abstract string DataResourceSubFolder
    {
      get;
    }

    public event Action<TutorialActionModel> ShowTutorialBlock;
    public List<TutorialActionModel> TutorialActionModels = new List<TutorialActionModel>();

    protected TutorialProgressData playerTutorialProgressData;

    public TutorialDispatcherBase()
    {
      // The progress data is fetched once here, so PlayerModel must be registered before any
      // dispatcher is constructed.
      playerTutorialProgressData = DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>().TutorialProgressData;
    }

    public void AddTutorialActionModel(TutorialActionModel tutorialActionModel)
    {
      TutorialActionModels.Add(tutorialActionModel);
    }

    protected bool hasListeners()
    {
      return ShowTutorialBlock != null;
    }

    protected void dispatchTutorialBlock(TutorialActionModel tutorialActionModel)
    {
      // Raising does nothing until RegisterTutorialActionController has subscribed a listener.
      if(hasListeners())
      {
        ShowTutorialBlock(tutorialActionModel);
      }
    }
  }
}

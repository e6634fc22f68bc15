/*
 * Asset for one tutorial step: the trigger values a dispatcher matches on, the Fungus block to
 * run, and the conditions for accepting it.
 */
using UnityEngine;

namespace Tutorial
{
	[CreateAssetMenu(fileName = "TutorialName_TutorialActionModel", menuName = "GuildQuest/TutorialActionModel", order = 1)]
	[System.Serializable]
	public class TutorialActionModel : ScriptableObject
	{
    public TutorialActionType TutorialActionType;
    /// <summary>
    /// Serves as a key that must be unique across all registered dispatchers, and as the bit
    /// position in the progress mask, where values give distinct bits only from 0 to 31.
    /// </summary>
    public TutorialStep TutorialStep; 
		public string Param1; 
		public int Param2;
    public double Param3;
    public string BlockToCall;

    /// <summary>
    /// When true, the game is saved right after this step is recorded complete.
    /// </summary>
    public bool IsCritcalPoint;

    [Header("Prerequisites")]
    public WorldIndicator WorldIndicator;
    public UIArrowIndicator UIArrowIndicator;
    /// <summary>
    /// DEFAULT means the step has no prerequisite.
    /// </summary>
    public TutorialStep RequiredPreviousTutorialStep = TutorialStep.DEFAULT;
	}
}

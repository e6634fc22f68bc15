using DIFramework;
using TurnBased;
using UnityEngine;
using UnityEngine.UI;
using World;

/// <summary>
/// Displays the number of turns that have been completed. It will also
/// update the turn delay of the turn dispatchers of all active zones when
/// the turns/second value is changed.
/// </summary>
public class EditorTurnDispatcherView : MonoBehaviour, ITurnListener
{
    [SerializeField]
    private Text TurnNumText;

    private const string NUM_TURNS_PREFIX = "Turn #: ";

    [SerializeField]
    private Text TurnsPerSecText;

    [SerializeField]
    private Slider TurnsPerSecSlider;

    private const string TURNS_PER_SEC_PREFIX = "Turns/Second: ";

    private WorldController worldController;

    private int numTurnsElapsed = 0;
    /// <summary>
    /// When this is called, update the UI to show that another turn has passed.
    /// </summary>
    public void onNextTurnStarted()
    {
        this.numTurnsElapsed++;
        TurnNumText.text = NUM_TURNS_PREFIX + this.numTurnsElapsed;
    }

    private void Start()
    {
        TurnsPerSecSlider.onValueChanged.AddListener(onTurnsPerSecChanged);
        gameObject.SetActive(false); //to keep it hidden in-game
    }

    private void onTurnsPerSecChanged(float value)
    {
        if (this.worldController == null)
        {
            if (!AppContext.Container.HasRegisteredInstance<WorldController>())
            {
                return;
            }
            this.worldController = AppContext.Container.GetRegisteredInstance<WorldController>();
        }

        TurnsPerSecText.text = TURNS_PER_SEC_PREFIX + value;
        if(value > 0)
        {
            for (int i = 0; i < this.worldController.ActiveZoneControllers.Count; i++)
            {
                this.worldController.ActiveZoneControllers[i].TurnDispatcher.TurnDelaySec = 1 / value;
            }
        }
    }
}

/*
 * Shared enums for the Fungus dialogue engine: audio, call, click, comparison, display, fade,
 * fullscreen, module and variable scope modes. None of them set explicit values, so each member's
 * number is its position counted from 0. An enum field serialized by Unity stores that number, so
 * inserting or reordering members changes the meaning of saved data.
 */
using UnityEngine;

namespace Fungus
{
    public enum AudioMode
    {
        Beeps,
        SoundEffect
    }

    public enum CallMode
    {
        Stop,
        Continue,
        WaitUntilFinished
    }

    public enum ClickMode
    {
        Disabled,
        ClickAnywhere,
        ClickOnDialog,
        ClickOnButton
    }

    /// <summary>
    /// The six relational comparisons: equal, not equal, less than, greater than, less than or
    /// equal, and greater than or equal.
    /// </summary>
    public enum CompareOperator
    {
        Equals,
        NotEquals,
        LessThan,
        GreaterThan,
        LessThanOrEquals,
        GreaterThanOrEquals
    }

    public enum ControlAudioType
    {
        PlayOnce,
        PlayLoop,
        PauseLoop,
        StopLoop,
        ChangeVolume
    }

    public enum DebugLogType
    {
        Info,
        Warning,
        Error
    }

    public enum DisplayType
    {
        None,
        Show,
        Hide,
        Replace,
        MoveToFront
    }

    public enum ExecutionState
    {
        Idle,
        Executing
    }

    public enum FacingDirection
    {
        None,
        Left,
        Right
    }

    public enum FadeMode
    {
        Alpha,
        Color
    }

    public enum FullscreenMode
    {
        Toggle,
        Fullscreen,
        Windowed
    }

    public enum FungusModuleOptions
    {
        UseGlobalVariables,
        UseFungusVariable,
        NoFungusModule
    }

    public enum VariableScope
    {
        Private,
        Public
    }
}

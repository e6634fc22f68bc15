/*
 * Write-only settings for when an ExecuteHandler starts and repeats, in update-based and
 * time-based forms, plus access to the ExecuteHandler being configured.
 */
namespace Fungus
{
    /// <summary>
    /// Provide configuration options for an ExecuteHandler.
    /// </summary>
    public interface IExecuteHandlerConfigurator
    {
        int UpdateExecuteStartOnFrame { set;  }
        int UpdateExecuteRepeatFrequency { set;  }
        bool UpdateExecuteRepeat  { set;  }
        float TimeExecuteStartAfter  { set;  }
        float TimeExecuteRepeatFrequency  { set;  }
        bool TimeExecuteRepeat  { set;  }
        /// <summary>
        /// The only readable member; the settings above can be set but not read back through this
        /// interface.
        /// </summary>
        ExecuteHandler Component { get; }
    }
}

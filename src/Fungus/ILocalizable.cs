namespace Fungus
{
    /// <summary>
    /// Interface for objects which can be localized
    /// Using a class interface is cleaner than using reflection to find fields and attributes
    /// </summary>
    public interface ILocalizable
    {
        /// <summary>
        /// Text to be displayed in the scripting IDE and in other development scenarios
        /// </summary>
        string GetStandardText();

        /// <summary>
        /// Write back localized text into the object
        /// </summary>
        void SetStandardText(string standardText);

        /// <summary>
        /// Text to be displayed in the localization editor as guidance for translators
        /// </summary>
        string GetDescription();

        /// <summary>
        /// Unique string id for translated text
        /// </summary>
        string GetStringId();        
    }
}

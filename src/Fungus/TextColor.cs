/*
 * How the writer treats text colour: default, visibility only, alpha only or a full colour.
 */
namespace Fungus
{
    /// <summary>
    /// Use to specify what type of text color to use
    /// </summary>
    public enum TextColor
    {
        Default,
        SetVisible,
        SetAlpha,
        SetColor
    }
}

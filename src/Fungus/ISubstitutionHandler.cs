using System.Text;

namespace Fungus
{
    /// <summary>
    /// Handler which performs the substitutions for parts of a string with replacement values.
    /// Used by the FungusScript class.
    /// </summary>
    public interface ISubstitutionHandler
    {        
        /// <summary>
        /// Perform substitutions on a StringBuilder
        /// Returns true if string was modified.
        /// </summary>
        bool SubstituteStrings(StringBuilder input);       
    }
}

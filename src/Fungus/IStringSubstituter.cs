/*
 * A contract for the object that performs string substitution. It caches the substitution handlers
 * found in the scene, then applies them to a string or to a StringBuilder. The StringBuilder
 * overload returns a bool, and it exposes the StringBuilder it holds.
 */
using System.Text;

namespace Fungus
{
    /// <summary>
    /// Handler which substitutes parts of a string with replacement values.
    /// Perform substitution with the Flowchart.SubsituteStrings functions.
    /// </summary>
    public interface IStringSubstituter  
    {
        /// <summary>
        /// Get-only, so callers can use the substituter's StringBuilder but cannot replace it.
        /// </summary>
        StringBuilder _StringBuilder { get; }

        /// <summary>
        /// Cache all substitution handlers present in scene. This is so we don't have to use 
        /// expensive reflection operations for every substitution operation.
        /// </summary>
        void CacheSubstitutionHandlers();      
        
        /// <summary>
        /// Perform substitutions on a string, while ignoring nested curly brackets
        /// </summary>
        string SubstituteStrings(string input);
        
        /// <summary>
        /// Perform substitutions on a StringBuilder, while ignoring nested curly brackets
        /// </summary>
        bool SubstituteStrings(StringBuilder input);       
    }
}

/*
 * An internal contract for objects that migrate their own data from oldVersion to newVersion.
 * Because it is internal, only code in the same assembly can implement or call it.
 */
using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Interface for objects which need to upgrade their versions for
    /// backwards compatibility with older Fungus releases
    /// </summary>
    internal interface IUpdateable
    {
        void UpdateToVersion(int oldVersion, int newVersion);
    }
}

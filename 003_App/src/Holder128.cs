/*
 * Holds one registry key in a static field shared across the assembly.
 */
using Microsoft.Win32;

namespace App
{
    internal sealed class Holder128
    {
        #region Fields

        internal static RegistryKey Key;

        #endregion Fields
    }
}

/*
 * Stores one string in a static field shared across the assembly, null until assigned.
 */
namespace App
{
    internal sealed class Holder62
    {
        #region Fields

        internal static string Text;

        #endregion Fields
    }
}

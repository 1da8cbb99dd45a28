/*
 * Stores one object in a static field shared across the assembly, null until assigned.
 */
namespace App
{
    internal sealed class Holder44
    {
        #region Fields

        internal static object Value;

        #endregion Fields
    }
}

/*
 * Keeps one static binary reader for the assembly; nothing here opens or closes it.
 */
using System.IO;

namespace App
{
    internal sealed class Holder22
    {
        #region Fields

        internal static BinaryReader Reader;

        #endregion Fields
    }
}

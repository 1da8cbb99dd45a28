namespace App
{
    /// <summary>
    /// Stand-in for the product's hidden string table: a text is made from the id alone (its
    /// decimal form), with no table, resource or decoding behind it.
    /// </summary>
    internal static class StringTable
    {
        internal static string ReadString(int id)
        {
            return id.ToString();
        }
    }
}

namespace App
{
    /// <summary>
    /// Logger2's levels, lowest first: a message is written when its level is not below the
    /// configured minimum, so None (any unrecognized setting) writes nothing.
    /// </summary>
    internal enum LogLevel
    {
        DefaultLogCategory,
        Block,
        BlockWithScan,
        None
    }
}

/*
 * Declares a callback type that takes one integer, named acquireModalState.
 */
using System;

namespace TSScanEngine3
{
    public delegate void EventHandler(int acquireModalState);     
}

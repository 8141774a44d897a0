/*
 * Disposable event store that pushes string events with a success flag, swaps, reads a list and
 * clears.
 */
using System;
using System.Collections.Generic;

namespace DeltaDNA
{
    public interface IEventStore : IDisposable
    {
        bool Push(string obj);
        
        bool Swap();
        
        List<string> Read();
        
        void ClearOut();
        
        void ClearAll();
    }
}

using System;

namespace LANNOLOR.Services
{
    /// <summary>
    /// Event data carrying one value that subscribers read back through Data.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}

using System;

namespace FdiTestApp.Common
{
    /// <summary>
    /// EventArgs carrying one value.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public T Data { get; }

        public EventArgs(T data)
        {
            Data = data;
        }
    }
}

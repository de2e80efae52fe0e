using System;

namespace Utility
{
    /// <summary>
    /// Hands the events that the plug-ins raise to whoever subscribed.
    /// </summary>
    public static class EventCenter
    {
        public static event Action<string, string> Raised;

        public static void Raise(string eventName, string message)
        {
            Raised?.Invoke(eventName, message);
        }
    }
}

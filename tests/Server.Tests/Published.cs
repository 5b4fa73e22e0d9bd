using System;
using System.Collections.Generic;
using System.Linq;
using Server.Events;

namespace Server.Tests
{
    /// <summary>Collects the events of one type that Manager publishes while it is alive, as a client's subscription does.</summary>
    public sealed class Published<T> : IDisposable where T : BaseEventArgs
    {
        private readonly List<T> events = new List<T>();
        private readonly EventHandler<BaseEventArgs> handler;

        public Published()
        {
            handler = (sender, e) => { if (e is T t) lock (events) events.Add(t); };
            Publisher.Instance.Raise_custom_event += handler;
        }

        public List<T> Events { get { lock (events) return events.ToList(); } }

        /// <summary>The last event that matches, waiting for it up to timeout_ms; null when none comes.</summary>
        public T Last(Func<T, bool> match = null, int timeout_ms = 10000)
        {
            T found = null;
            StandIns.Wait_until(() => (found = Events.LastOrDefault(match ?? (e => true))) != null, timeout_ms);
            return found;
        }

        public void Dispose() => Publisher.Instance.Raise_custom_event -= handler;
    }
}

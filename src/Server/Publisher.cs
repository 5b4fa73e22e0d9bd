using System;
using System.Collections.Concurrent;

namespace Server
{
    public class Publisher
    {
        private static volatile Publisher instance;
        public event EventHandler<Events.BaseEventArgs> Raise_custom_event;
        private static readonly Object lockObj = new Object();
        #region decorators

        public static Publisher Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new Publisher();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion
        public void Publish(Events.BaseEventArgs e)
        {
            On_raise_custom_event(e);
        }

        protected virtual void On_raise_custom_event(Events.BaseEventArgs e)
        {
            EventHandler<Events.BaseEventArgs> handler = Raise_custom_event;

            if (handler != null)
            {
                e.Publish_time = DateTime.Now;
                handler(this, e);
            }
        }
    }
}

using System;
using Server.Events;
using Xunit;

namespace Server.Tests
{
    public class PublisherTests
    {
        [Fact]
        public void Published_event_reaches_subscriber_with_publish_time()
        {
            BaseEventArgs received = null;
            EventHandler<BaseEventArgs> handler = (sender, e) => { if (e is GeneralEvent) received = e; };
            Publisher.Instance.Raise_custom_event += handler;
            try
            {
                var before = DateTime.Now;
                Publisher.Instance.Publish(new GeneralEvent(success: true));
                Assert.NotNull(received);
                Assert.InRange(received.Publish_time, before, DateTime.Now);
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= handler;
            }
        }
    }
}

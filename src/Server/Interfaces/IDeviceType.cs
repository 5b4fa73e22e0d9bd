/*
 * Contract for a device with separate incoming and outgoing communication handlers.
 */
using System.Collections.Concurrent;

namespace Server.Interfaces
{
    public interface IDeviceType
    {
        void Incoming_communication_handler();
        void Outgoing_communication_handler();
    }
}

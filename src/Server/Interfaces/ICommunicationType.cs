/*
 * Contract for a byte-oriented link that can be opened, written, read and closed.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Server.Interfaces
{
    public interface ICommunicationType
    {
        /// <summary>
        /// CallerMemberName fills caller_name with the calling member's name when the argument is
        /// omitted.
        /// </summary>
        bool Close([CallerMemberName] string caller_name = null);
        bool Open(int max_connection_retry, bool send_wakeup_byte = false);
        bool Write(byte[] packet_to_send, int offset, int count);
        bool Is_buffer_empty();
        byte[] Read_all();
        byte Read_byte();
        void Discard_in_buffer();
        int Bytes_to_read();
        bool Is_open();
        bool Try_open();
    }
}

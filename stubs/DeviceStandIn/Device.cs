/*
 * Stand-in for the frame layer of a serial device (protocol.md §2): it collects request frames
 * (AA, LEN, 1E, message id, packet ids, payload, checksum; the long form with [1] = 01 is accepted too), drops
 * frames with a wrong checksum, and builds the short or long reply frames. The devices derive from Device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>A request as the host sent it: message id, the two packet ids and the payload after them.</summary>
    public sealed class Request
    {
        public byte Id;
        public byte Id1;
        public byte Id2;
        public byte[] Data;

        public int U8(int i) => i < Data.Length ? Data[i] : 0;
        public int U16(int i) => U8(i) << 8 | U8(i + 1);
        public int S32(int i) => U16(i) << 16 | U16(i + 2);
        public override string ToString() => $"id {Id} ids {Id1:X2} {Id2:X2} data [{BitConverter.ToString(Data)}]";
    }

    /// <summary>Big-endian byte builder (protocol.md §2.5).</summary>
    public sealed class Bytes : List<byte>
    {
        public Bytes() { }
        public Bytes(IEnumerable<byte> bytes) : base(bytes) { }
        public Bytes U8(int v) { Add((byte)v); return this; }
        public Bytes U16(int v) { Add((byte)(v >> 8)); Add((byte)v); return this; }
        public Bytes U32(long v) { U16((int)(v >> 16)); U16((int)v); return this; }
        public Bytes Text(string s) { AddRange(System.Text.Encoding.UTF8.GetBytes(s)); return this; }
    }

    public abstract class Device
    {
        public const byte RequestType = 0x1E, Success = 0x1F, Failed = 0x20, AckBle = 0x22, DebugText = 0x23, DebugBinary = 0x24;
        public const int Acknowledge = 4, MiscellaneousId = 22;

        protected readonly Link Link;
        protected readonly object Sync = new object();
        protected readonly Random Noise = new Random();
        protected readonly DateTime Started = DateTime.UtcNow;
        /// <summary>True: replies in the long form (RK robot); false: short form.</summary>
        protected bool LongForm;
        readonly List<byte> pending = new List<byte>();
        DateTime lastByte;

        protected Device(Link link)
        {
            Link = link;
        }

        protected double Seconds => (DateTime.UtcNow - Started).TotalSeconds;
        /// <summary>True while a request frame is being received (its bytes are the frame's, whatever their value).</summary>
        protected bool Framing => pending.Count > 0 && (DateTime.UtcNow - lastByte).TotalMilliseconds <= 200;

        public static byte Checksum(IList<byte> frame, int count) => (byte)(frame.Take(count).Sum(b => b) & 0xFF ^ 0xFF);

        /// <summary>
        /// Frames by bytes, never by read boundaries (protocol.md §8). A partial frame is dropped when its length or
        /// type byte cannot be a request's, or after 200 ms without a byte; the search for AA then restarts after its start.
        /// </summary>
        public virtual void Feed(byte b)
        {
            if (pending.Count > 0 && (DateTime.UtcNow - lastByte).TotalMilliseconds > 200)
                pending.Clear();
            lastByte = DateTime.UtcNow;
            if (pending.Count == 0 && b != 0xAA)
                return;
            pending.Add(b);
            bool longForm = pending.Count > 1 && pending[1] == 1;
            int head = longForm ? 4 : 2;
            if ((pending.Count == 2 && !longForm && b < 7) || (pending.Count == head + 1 && b != RequestType))
            {
                Resync();
                return;
            }
            if (pending.Count <= head)
                return;
            int length = longForm ? pending[2] << 8 | pending[3] : pending[1];
            if (length < head + 5 || length > 512)
            {
                Resync();
                return;
            }
            if (pending.Count < length)
                return;
            var frame = pending.ToArray();
            if (frame[length - 1] != Checksum(frame, length - 1))
            {
                Resync();
                return;
            }
            pending.Clear();
            var request = new Request
            {
                Id = frame[head + 1], Id1 = frame[head + 2], Id2 = frame[head + 3], Data = frame.Skip(head + 4).Take(length - head - 5).ToArray()
            };
            Thread.Sleep(3); // protocol.md §8: no sooner than 2 ms after the request
            lock (Sync)
            {
                try
                {
                    Handle(request);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error on " + request + ": " + e.Message);
                }
            }
        }

        /// <summary>Drops the start byte of a bad frame and looks for the next start byte in the bytes after it.</summary>
        void Resync()
        {
            var rest = pending.Skip(1).ToList();
            pending.Clear();
            foreach (byte b in rest)
                Feed(b);
        }

        protected abstract void Handle(Request request);

        /// <summary>Reply frame: S = AA LEN TYPE id body CS; L = AA 01 LEN16 TYPE id body CS (body starts with the packet ids).</summary>
        protected void Send(int id, IList<byte> body, byte type = Success)
        {
            if (!LongForm)
            {
                SendShort(type, new Bytes { (byte)id }.Concat(body).ToList());
                return;
            }
            var frame = new Bytes().U8(0xAA).U8(1).U16(body.Count + 7).U8(type).U8(id);
            frame.AddRange(body);
            frame.Add(Checksum(frame, frame.Count));
            Link.Write(frame.ToArray());
        }

        /// <summary>Short frame AA LEN TYPE body CS (also the debug frames, which have no message id).</summary>
        protected void SendShort(byte type, IList<byte> body)
        {
            var frame = new Bytes().U8(0xAA).U8(body.Count + 4).U8(type);
            frame.AddRange(body);
            frame.Add(Checksum(frame, frame.Count));
            Link.Write(frame.ToArray());
        }

        /// <summary>Reply that repeats the request's packet ids, then the payload.</summary>
        protected void Reply(Request request, IList<byte> payload, byte type = Success) =>
            Send(request.Id, new Bytes { request.Id1, request.Id2 }.Concat(payload).ToList(), type);

        protected void Ack(Request request, byte type = Success) => Send(Acknowledge, new Bytes { request.Id1, request.Id2 }, type);

        /// <summary>Miscellaneous reply: packet ids, sub-type, data (protocol.md §6.7).</summary>
        protected void MiscReply(Request request, IList<byte> data = null) =>
            Reply(request, new Bytes().U16(request.U16(0)).Concat(data ?? new byte[0]).ToList());

        /// <summary>A reading that drifts slowly around a base value, with a little noise.</summary>
        protected int Wave(double baseValue, double amplitude, double period, double noise = 0) =>
            (int)Math.Round(baseValue + amplitude * Math.Sin(2 * Math.PI * Seconds / period) + noise * (Noise.NextDouble() * 2 - 1));
    }
}

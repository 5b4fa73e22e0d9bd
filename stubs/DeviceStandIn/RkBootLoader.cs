/*
 * Stand-in for the RK robot device's boot loader (protocol.md §9): after switch_to_boot_mode (message 36) the robot
 * speaks only DFU frames (AA, u16 payload length, 00 00 32, one serialized DfuMessage, checksum = payload sum XOR FF)
 * until start_dfu {nop: false}. The DfuMessage fields are read and written by hand with Google.Protobuf's coded streams,
 * after the field numbers of /work/shared/gaps/proto/rk_boot.proto, so no generated message class is needed.
 * Every target (FwType 0..7) keeps its installed image and version; the flash buffer collects the data messages,
 * its offset and CRC are reported by get_fw_xstatus, and load_to_target installs it only when its size and CRC
 * match the pending fw_info (otherwise NOACK, and the target status shows the CRC that was received).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Google.Protobuf;

namespace DeviceStandIn
{
    public sealed class FirmwareSlot
    {
        public byte[] Image = new byte[0];
        public uint Major, Minor, Patch;
        public uint PendingSize, PendingCrc, PendingMajor, PendingMinor, PendingPatch;
        public readonly List<byte> Buffer = new List<byte>();
        public uint BufferCrc = 0xFFFFFFFF, BlockSize = 4096, BufferStart, TargetStart, TargetOffset, TargetCrc = 0xFFFFFFFF;
    }

    public sealed class RkBootLoader
    {
        // DfuMessage oneof cases.
        const int Data = 1, StartDfu = 2, GetDfuInfo = 3, SetDfuTarget = 4, FwInfo = 5, GetFwXstatus = 6, SetFwXstatus = 7, FwXstatus = 8;
        const int GetFwInfo = 9, SetFwInfo = 10, Ping = 11, DfuInfo = 12, LoadToTarget = 13, Abort = 14, Response = 15;
        const int Ack = 0, NoAck = 1, Fbuff = 0, Current = 1, MaxImage = 4 << 20;

        public readonly FirmwareSlot[] Slots = Enumerable.Range(0, 8).Select(_ => new FirmwareSlot()).ToArray();
        public bool Active { get; private set; }
        public event Action Left;
        readonly Link link;
        readonly List<byte> pending = new List<byte>();
        int target;
        int state; // DfuState: 1 waiting for a command, 2 receiving data, 6 complete

        public RkBootLoader(Link link)
        {
            this.link = link;
        }

        /// <summary>CRC-32, polynomial 04C11DB7, no reflection, no final XOR (start with FFFFFFFF; protocol.md §9.4).</summary>
        public static uint Crc32(uint crc, IEnumerable<byte> data)
        {
            foreach (byte b in data)
            {
                crc ^= (uint)b << 24;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 0x80000000) != 0 ? crc << 1 ^ 0x04C11DB7 : crc << 1;
            }
            return crc;
        }

        public void Install(int which, byte[] image, int major, int minor, int patch)
        {
            var slot = Slots[which];
            slot.Image = image;
            slot.Major = (uint)major;
            slot.Minor = (uint)minor;
            slot.Patch = (uint)patch;
        }

        public void Enter()
        {
            Active = true;
            state = 1;
            pending.Clear();
        }

        public void Feed(byte b)
        {
            if (pending.Count == 0 && b != 0xAA)
                return;
            pending.Add(b);
            if (pending.Count < 6)
                return;
            int length = pending[1] << 8 | pending[2];
            if (pending[5] != 0x32 || length == 0 || length > 498)
            {
                pending.Clear();
                return;
            }
            if (pending.Count < length + 7)
                return;
            var payload = pending.Skip(6).Take(length).ToArray();
            byte checksum = pending[length + 6];
            pending.Clear();
            if (checksum != (byte)(payload.Sum(x => x) & 0xFF ^ 0xFF))
                return;
            Thread.Sleep(3);
            try
            {
                Handle(payload);
            }
            catch (InvalidProtocolBufferException)
            {
                Respond(NoAck);
            }
        }

        void Handle(byte[] payload)
        {
            var message = Fields(payload);
            if (message.Count != 1 || !(message.Values.First() is byte[] body))
            {
                Respond(NoAck);
                return;
            }
            int kind = message.Keys.First();
            var f = Fields(body);
            int which = (int)Math.Min(7, Number(f, 1));
            var slot = Slots[which];
            Console.WriteLine($"dfu {kind} {BitConverter.ToString(body.Take(16).ToArray())}");
            switch (kind)
            {
                case StartDfu:
                    Respond(Ack);
                    if (Number(f, 1) == 0)
                    {
                        Active = false;
                        Left?.Invoke();
                    }
                    break;
                case SetDfuTarget:
                    target = which;
                    Respond(Ack);
                    break;
                case GetFwInfo:
                    bool current = Number(f, 2) == Current;
                    if (current)
                        Send(FwInfo, Message((1, which), (2, slot.Image.Length), (3, Crc32(0xFFFFFFFF, slot.Image)), (4, slot.Major), (5, slot.Minor), (6, slot.Patch)));
                    else
                        Send(FwInfo, Message((1, which), (2, slot.PendingSize), (3, slot.PendingCrc), (4, slot.PendingMajor), (5, slot.PendingMinor), (6, slot.PendingPatch)));
                    break;
                case SetFwInfo:
                    var info = Fields(Bytes(f, 3));
                    var pendingSlot = Slots[Math.Min(7, Number(info, 1))];
                    pendingSlot.PendingSize = Number(info, 2);
                    pendingSlot.PendingCrc = Number(info, 3);
                    pendingSlot.PendingMajor = Number(info, 4);
                    pendingSlot.PendingMinor = Number(info, 5);
                    pendingSlot.PendingPatch = Number(info, 6);
                    Respond(Number(f, 2) == Current ? NoAck : Ack);
                    break;
                case SetFwXstatus:
                    var status = Fields(Bytes(f, 3));
                    target = which;
                    if (Number(f, 2) == Fbuff) // flash buffer: restart at the given offset (0 at the start of a transfer)
                    {
                        slot.BlockSize = Math.Max(256, Number(status, 1));
                        slot.BufferStart = Number(status, 2);
                        int keep = (int)Math.Min(Number(status, 3), (uint)slot.Buffer.Count);
                        slot.Buffer.RemoveRange(keep, slot.Buffer.Count - keep);
                        slot.BufferCrc = Crc32(0xFFFFFFFF, slot.Buffer);
                        state = 2;
                    }
                    else
                    {
                        slot.TargetStart = Number(status, 2);
                        slot.TargetOffset = 0;
                        slot.TargetCrc = 0xFFFFFFFF;
                    }
                    Respond(Ack);
                    break;
                case GetFwXstatus:
                    bool buffer = Number(f, 2) == Fbuff;
                    Send(FwXstatus, Message((1, slot.BlockSize), (2, buffer ? slot.BufferStart : slot.TargetStart),
                        (3, buffer ? (uint)slot.Buffer.Count : slot.TargetOffset), (4, buffer ? slot.BufferCrc : slot.TargetCrc)));
                    break;
                case Data:
                    var bytes = Bytes(f, 1);
                    var receiving = Slots[target];
                    if (bytes.Length == 0 || receiving.Buffer.Count + bytes.Length > MaxImage)
                    {
                        Respond(NoAck);
                        break;
                    }
                    receiving.Buffer.AddRange(bytes);
                    receiving.BufferCrc = Crc32(receiving.BufferCrc, bytes);
                    Respond(Ack);
                    break;
                case LoadToTarget:
                    bool valid = slot.Buffer.Count == slot.PendingSize && slot.BufferCrc == slot.PendingCrc;
                    slot.TargetOffset = (uint)slot.Buffer.Count;
                    slot.TargetCrc = slot.BufferCrc;
                    if (valid)
                    {
                        Install(which, slot.Buffer.ToArray(), (int)slot.PendingMajor, (int)slot.PendingMinor, (int)slot.PendingPatch);
                        state = 6;
                        Console.WriteLine($"target {which} installed: {slot.Image.Length} bytes, CRC {slot.TargetCrc:X8}");
                    }
                    Respond(valid ? Ack : NoAck);
                    break;
                case GetDfuInfo:
                    Send(DfuInfo, Message((1, state), (2, 4096), (3, target)));
                    break;
                case Ping:
                    Send(Ping, Message((1, Number(f, 1))));
                    break;
                case Abort:
                    foreach (var s in Slots)
                    {
                        s.Buffer.Clear();
                        s.BufferCrc = 0xFFFFFFFF;
                    }
                    state = 1;
                    Respond(Ack);
                    break;
                default:
                    Respond(NoAck);
                    break;
            }
        }

        void Respond(int value) => Send(Response, Message((1, value)));

        /// <summary>DfuMessage with one case set, in a DFU frame.</summary>
        void Send(int kind, byte[] body)
        {
            var payload = Message((kind, body));
            var frame = new Bytes().U8(0xAA).U16(payload.Length).U8(0).U8(0).U8(0x32);
            frame.AddRange(payload);
            frame.Add((byte)(payload.Sum(x => x) & 0xFF ^ 0xFF));
            link.Write(frame.ToArray());
        }

        /// <summary>Fields of a protobuf message: varints as ulong, length-delimited fields as byte[].</summary>
        static Dictionary<int, object> Fields(byte[] data)
        {
            var fields = new Dictionary<int, object>();
            var input = new CodedInputStream(data);
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                int number = WireFormat.GetTagFieldNumber(tag);
                switch (WireFormat.GetTagWireType(tag))
                {
                    case WireFormat.WireType.Varint: fields[number] = input.ReadUInt64(); break;
                    case WireFormat.WireType.LengthDelimited: fields[number] = input.ReadBytes().ToByteArray(); break;
                    default: input.SkipLastField(); break;
                }
            }
            return fields;
        }

        static uint Number(Dictionary<int, object> fields, int number) => fields.TryGetValue(number, out var v) && v is ulong u ? (uint)u : 0;

        static byte[] Bytes(Dictionary<int, object> fields, int number) => fields.TryGetValue(number, out var v) && v is byte[] b ? b : new byte[0];

        /// <summary>Serializes fields in order; zero numbers are left out as proto3 does, byte arrays are written even when empty.</summary>
        static byte[] Message(params (int Number, object Value)[] fields)
        {
            var stream = new MemoryStream();
            var output = new CodedOutputStream(stream);
            foreach (var (number, value) in fields)
            {
                if (value is byte[] bytes)
                {
                    output.WriteTag(number, WireFormat.WireType.LengthDelimited);
                    output.WriteBytes(ByteString.CopyFrom(bytes));
                }
                else if (Convert.ToUInt64(value) != 0)
                {
                    output.WriteTag(number, WireFormat.WireType.Varint);
                    output.WriteUInt64(Convert.ToUInt64(value));
                }
            }
            output.Flush();
            return stream.ToArray();
        }
    }
}

/*
 * Stand-in for the boot loader of the RS, RC, RX and RT robots: the receiving side of the page protocol that the
 * firmware programmers send (described at the top of stubs/OutsideLibraries/PageProtocol.cs): 'S' start, 'P' pages,
 * 'E' end with the CRC-32 of the image, 'G' verify (read a page back), 'X' run. The library closes its port and the
 * programmer opens the same line, so the robot sees the page frames between its own request frames: it offers every
 * byte that arrives outside a request frame to Take, which keeps the bytes of a page frame ('S' always starts one,
 * 'P', 'E', 'G' and 'X' only while a programming session is open). KIND must be the robot's programmer: 'R' for
 * RS/RC (SW_Version_Programmer), 'T' for RX/RT (STM_Software_Programmer); a Start of the other kind, an empty or
 * oversized image or a page count that does not match SIZE and PAGE_SIZE is refused ('N').
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceStandIn
{
    public sealed class PageLoader
    {
        const int MaxImage = 4 << 20;
        readonly Link link;
        readonly byte kind;
        readonly List<byte> frame = new List<byte>();
        readonly List<byte[]> pages = new List<byte[]>();
        DateTime lastByte;
        bool session;
        int size, pageSize, pageCount;

        /// <summary>After a matching End: the image the pages make up, now the robot's stored firmware.</summary>
        public event Action<byte[]> Programmed;
        /// <summary>After Run: the robot starts its (new) firmware.</summary>
        public event Action Run;

        public PageLoader(Link link, char kind)
        {
            this.link = link;
            this.kind = (byte)kind;
        }

        /// <summary>True when the byte belongs to a page frame (and is taken), false when it is the robot's.</summary>
        public bool Take(byte b)
        {
            if (frame.Count > 0 && (DateTime.UtcNow - lastByte).TotalMilliseconds > 500)
                frame.Clear(); // the rest of a frame never came
            if (frame.Count == 0 && b != 'S' && !(session && (b == 'P' || b == 'E' || b == 'G' || b == 'X')))
                return false;
            lastByte = DateTime.UtcNow;
            frame.Add(b);
            int length = frame[0] == 'S' ? 19 : frame[0] == 'E' ? 6 : frame[0] == 'G' ? 4 : frame[0] == 'X' ? 2
                : frame.Count < 5 ? int.MaxValue : 6 + U16(frame, 3);
            if (frame[0] == 'P' && frame.Count == 5 && length - 6 > pageSize)
            {
                int index = U16(frame, 1);
                frame.Clear();
                Answer('R', index); // a page longer than the pages of this image
                return true;
            }
            if (frame.Count < length)
                return true;
            byte type = frame[0];
            var payload = frame.Skip(1).Take(frame.Count - 2).ToArray();
            bool intact = frame[frame.Count - 1] == Checksum(payload);
            frame.Clear();
            if (!intact)
            {
                if (type == 'P')
                    Answer('R', U16(payload, 0));
                return true; // other damaged frames get no answer: the host sends them again
            }
            Handle(type, payload);
            return true;
        }

        void Handle(byte type, byte[] p)
        {
            switch (type)
            {
                case (byte)'S':
                    size = (int)Math.Min(U32(p, 5), int.MaxValue);
                    pageSize = U16(p, 9);
                    pageCount = U16(p, 11);
                    session = p[0] == kind && size > 0 && size <= MaxImage && pageSize > 0 && pageCount == (size + pageSize - 1) / pageSize;
                    pages.Clear();
                    Console.WriteLine($"page start kind {(char)p[0]} base {U32(p, 1):X8} size {size} pages {pageCount}x{pageSize} memory {U32(p, 13)}: "
                        + (session ? "ready" : "refused"));
                    Answer(session ? 'K' : 'N');
                    break;
                case (byte)'P':
                    int index = U16(p, 0), length = U16(p, 2);
                    bool fits = index <= pages.Count && index < pageCount && length == Math.Min(pageSize, size - index * pageSize);
                    if (fits && index == pages.Count)
                        pages.Add(p.Skip(4).ToArray());
                    else if (fits)
                        pages[index] = p.Skip(4).ToArray(); // sent again after a lost answer
                    Answer(fits ? 'A' : 'R', index);
                    break;
                case (byte)'E':
                    var image = pages.SelectMany(page => page).ToArray();
                    bool complete = pages.Count == pageCount && Crc32(image) == U32(p, 0);
                    Console.WriteLine($"page end: {pages.Count} of {pageCount} pages, CRC {Crc32(image):X8} (host {U32(p, 0):X8})");
                    if (complete)
                        Programmed?.Invoke(image);
                    Answer(complete ? 'K' : 'N');
                    break;
                case (byte)'G':
                    int read = U16(p, 0);
                    if (read < pages.Count)
                    {
                        var body = new Bytes().U16(read).U16(pages[read].Length);
                        body.AddRange(pages[read]);
                        link.Write(new Bytes { (byte)'D' }.Concat(body).Concat(new[] { Checksum(body) }).ToArray());
                        Console.WriteLine($"page {read} read back");
                    }
                    break;
                case (byte)'X':
                    session = false;
                    Answer('K');
                    Run?.Invoke();
                    break;
            }
        }

        void Answer(char answer, int index = -1)
        {
            var bytes = new Bytes().U8(answer);
            if (index >= 0)
                bytes.U16(index);
            link.Write(bytes.ToArray());
        }

        static int U16(IList<byte> b, int i) => b[i] << 8 | b[i + 1];
        static uint U32(IList<byte> b, int i) => (uint)(U16(b, i) << 16 | U16(b, i + 2));
        static byte Checksum(IEnumerable<byte> bytes) => (byte)(bytes.Sum(x => x) & 0xFF ^ 0xFF);

        /// <summary>CRC-32 of the page protocol's End frame (IEEE 802.3 / zlib: reflected 0xEDB88320, init and final XOR FFFFFFFF).</summary>
        public static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ crc >> 1 : crc >> 1;
            }
            return ~crc;
        }
    }
}

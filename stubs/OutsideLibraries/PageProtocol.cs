// Stand-in helper shared by the two firmware-programmer stand-ins (SW_Version_Programmer, STM_Software_Programmer): the serial page protocol that sends a firmware image to the device in pages. The device stand-in implements the receiving side from the description below.
//
// PAGE PROTOCOL (host = programmer, device = robot's boot loader). Serial 8N1 at the given baud rate, no flow control.
// Numbers are big-endian. CS (checksum) = (sum of the bytes it covers) mod 256, XOR 0xFF.
// The image is the file's bytes (.bin or anything else), or for an Intel HEX file (.hex) the bytes from its lowest to its
// highest address with gaps filled with 0xFF; BASE is that lowest address (0 for a binary file).
//
//  1. Start   host -> 'S' (0x53) | KIND u8 | BASE u32 | SIZE u32 | PAGE_SIZE u16 | PAGES u16 | MEM u32 | CS over KIND..MEM
//             KIND: 'R' = RS/RC programmer (SW_Version_Programmer), 'T' = RX/RT programmer (STM_Software_Programmer).
//             SIZE = image length in bytes; PAGE_SIZE = 256; PAGES = ceil(SIZE / PAGE_SIZE);
//             MEM = the CPU memory size number the caller passed (argument [6]; 0 when absent): the device may refuse an
//             image that does not fit.
//             device -> 'K' (0x4B) ready, the previous image is forgotten | 'N' (0x4E) refused.
//             Host waits 5 s for the answer, sends Start at most 3 times.
//  2. Page    host -> 'P' (0x50) | INDEX u16 | LEN u16 | DATA (LEN bytes) | CS over INDEX, LEN and DATA
//             Pages go in order 0 .. PAGES-1; every page is PAGE_SIZE long except the last (SIZE - INDEX*PAGE_SIZE).
//             device -> 'A' (0x41) | INDEX u16   page stored (a page sent again after a lost answer is stored again and answered 'A')
//                     | 'R' (0x52) | INDEX u16   checksum wrong, out of order or bad length: host sends that page again.
//             Host waits 2 s per answer and sends a page at most 3 times; then it gives up (no End frame).
//  3. End     host -> 'E' (0x45) | CRC u32 | CS over CRC
//             CRC = CRC-32 of the whole image (IEEE 802.3 / zlib: reflected poly 0xEDB88320, init and final XOR 0xFFFFFFFF).
//             device -> 'K' all PAGES pages stored and their CRC-32 equals CRC (the image is programmed) | 'N' otherwise.
//             Host waits 10 s.
//  4. Verify  (only when the caller asked to verify, argument [0] "True"), for every page:
//             host -> 'G' (0x47) | INDEX u16 | CS over INDEX
//             device -> 'D' (0x44) | INDEX u16 | LEN u16 | DATA | CS over INDEX, LEN and DATA   (the stored page)
//             The host compares the data with the image; any difference or missing answer (2 s, 3 tries) fails.
//  5. Run     host -> 'X' (0x58) | CS over nothing (= 0xFF)  start the new firmware; device -> 'K'. The host waits 2 s and
//             does not fail when no answer comes (the device may restart at once).
// Bytes the host does not expect (noise, late answers) are skipped while it looks for an answer's first byte.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace OutsideLibraries.Programming
{
    /// <summary>Results the two programmers put in m_result.</summary>
    internal static class ProgrammerResult
    {
        public const int Idle = 0;
        public const int In_progress = 1;
        public const int Success = 2;
        public const int Bad_arguments = 3;
        public const int File_error = 4;
        public const int Port_error = 5;
        public const int No_answer = 6;
        public const int Refused = 7;
        public const int Verify_failed = 8;
    }

    /// <summary>
    /// The arguments both programmers get from the caller (Manager.Burn_new_software_verion):
    /// [0] verify ("True"/"False"), [1] image file path, [2] serial port name, [3] "True" (silent run), [4] interface ("COMPort"),
    /// [5] baud rate, [6] CPU memory size number, [7] "1" (kept, not used).
    /// </summary>
    internal sealed class ProgrammerArguments
    {
        public bool Verify;
        public string File_path;
        public string Port_name;
        public int Baud_rate;
        public uint Cpu_memory_size;

        /// <summary>Null and an error text when the arguments cannot be used.</summary>
        public static ProgrammerArguments Parse(string[] args, out string error)
        {
            error = string.Empty;
            if (args == null || args.Length < 6)
            {
                error = "Programmer arguments missing: expected verify, file, port, silent, interface, baud rate[, memory size].";
                return null;
            }
            var parsed = new ProgrammerArguments();
            bool.TryParse(args[0], out parsed.Verify);
            parsed.File_path = args[1];
            parsed.Port_name = args[2];
            if (string.IsNullOrEmpty(parsed.File_path))
            {
                error = "No firmware file given.";
                return null;
            }
            if (string.IsNullOrEmpty(parsed.Port_name))
            {
                error = "No serial port given.";
                return null;
            }
            if (!string.IsNullOrEmpty(args[4]) && !string.Equals(args[4], "COMPort", StringComparison.OrdinalIgnoreCase))
            {
                error = $"Interface '{args[4]}' is not supported (only COMPort).";
                return null;
            }
            if (!int.TryParse(args[5], NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed.Baud_rate) || parsed.Baud_rate <= 0)
            {
                error = $"Bad baud rate '{args[5]}'.";
                return null;
            }
            if (args.Length > 6 && !string.IsNullOrEmpty(args[6]))
            {
                if (!long.TryParse(args[6], NumberStyles.Integer, CultureInfo.InvariantCulture, out long memory) || memory < 0 || memory > uint.MaxValue)
                {
                    error = $"Bad CPU memory size '{args[6]}'.";
                    return null;
                }
                parsed.Cpu_memory_size = (uint)memory;
            }
            return parsed;
        }
    }

    /// <summary>One programming run over the page protocol above.</summary>
    internal sealed class PageProgrammer
    {
        public const int PAGE_SIZE = 256;
        private const int START_TIMEOUT_MS = 5000;
        private const int ANSWER_TIMEOUT_MS = 2000;
        private const int END_TIMEOUT_MS = 10000;
        private const int TRIES = 3;

        private readonly ProgrammerArguments arguments;
        private readonly byte kind;
        private int received_pages;
        private int total_pages;

        public PageProgrammer(ProgrammerArguments arguments, char kind)
        {
            this.arguments = arguments;
            this.kind = (byte)kind;
        }

        public int Received_pages => Volatile.Read(ref received_pages);
        public int Total_pages => Volatile.Read(ref total_pages);

        /// <summary>Runs the whole exchange; returns a ProgrammerResult number and sets info to a text for the user on failure.</summary>
        public int Run(out string info)
        {
            info = string.Empty;
            byte[] image;
            uint base_address;
            try
            {
                image = Image_file.Load(arguments.File_path, out base_address);
            }
            catch (Exception ex)
            {
                info = $"Cannot read the firmware file '{arguments.File_path}': {ex.Message}";
                return ProgrammerResult.File_error;
            }
            if (image.Length == 0)
            {
                info = $"The firmware file '{arguments.File_path}' holds no data.";
                return ProgrammerResult.File_error;
            }
            int pages = (image.Length + PAGE_SIZE - 1) / PAGE_SIZE;
            if (pages > ushort.MaxValue)
            {
                info = "The firmware image is too large for the page protocol.";
                return ProgrammerResult.File_error;
            }
            Volatile.Write(ref total_pages, pages);
            Volatile.Write(ref received_pages, 0);

            SerialPort port;
            try
            {
                port = new SerialPort(arguments.Port_name, arguments.Baud_rate, Parity.None, 8, StopBits.One)
                {
                    Handshake = Handshake.None,
                    ReadTimeout = ANSWER_TIMEOUT_MS,
                    WriteTimeout = ANSWER_TIMEOUT_MS,
                };
                port.Open();
            }
            catch (Exception ex)
            {
                info = $"Cannot open port {arguments.Port_name}: {ex.Message}";
                return ProgrammerResult.Port_error;
            }

            try
            {
                return Exchange(new Link(port), image, base_address, pages, out info);
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is TimeoutException || ex is UnauthorizedAccessException)
            {
                info = $"Serial port error on {arguments.Port_name}: {ex.Message}";
                return ProgrammerResult.Port_error;
            }
            finally
            {
                try { port.Close(); } catch (Exception) { }
            }
        }

        private int Exchange(Link link, byte[] image, uint base_address, int pages, out string info)
        {
            info = string.Empty;
            link.Discard_input();

            // 1. Start
            var start = new List<byte> { kind };
            Put_u32(start, base_address);
            Put_u32(start, (uint)image.Length);
            Put_u16(start, PAGE_SIZE);
            Put_u16(start, (ushort)pages);
            Put_u32(start, arguments.Cpu_memory_size);
            byte start_answer = 0;
            for (int attempt = 0; attempt < TRIES && start_answer == 0; attempt++)
            {
                link.Send((byte)'S', start.ToArray());
                start_answer = link.Wait_for(START_TIMEOUT_MS, (byte)'K', (byte)'N');
            }
            if (start_answer == 0)
            {
                info = "The device does not answer the programming start.";
                return ProgrammerResult.No_answer;
            }
            if (start_answer == 'N')
            {
                info = "The device refused the firmware image (start refused).";
                return ProgrammerResult.Refused;
            }

            // 2. Pages
            for (int index = 0; index < pages; index++)
            {
                byte[] page = Page(image, index);
                bool stored = false;
                for (int attempt = 0; attempt < TRIES && !stored; attempt++)
                {
                    var frame = new List<byte>();
                    Put_u16(frame, (ushort)index);
                    Put_u16(frame, (ushort)page.Length);
                    frame.AddRange(page);
                    link.Send((byte)'P', frame.ToArray());
                    long deadline = Link.Now_ms() + ANSWER_TIMEOUT_MS;
                    while (!stored)
                    {
                        byte answer = link.Wait_for((int)Math.Max(0, deadline - Link.Now_ms()), (byte)'A', (byte)'R');
                        if (answer == 0)
                            break;
                        byte[] answered = link.Read_exact(2, ANSWER_TIMEOUT_MS);
                        if (answered == null)
                            break;
                        int answered_index = (answered[0] << 8) | answered[1];
                        if (answered_index != index)
                            continue; // a late answer to an earlier page
                        if (answer == 'A')
                            stored = true;
                        else
                            break; // 'R': send again
                    }
                }
                if (!stored)
                {
                    info = $"The device did not take page {index + 1} of {pages}.";
                    return ProgrammerResult.No_answer;
                }
                Volatile.Write(ref received_pages, index + 1);
            }

            // 3. End
            var end = new List<byte>();
            Put_u32(end, Crc32.Compute(image));
            link.Send((byte)'E', end.ToArray());
            byte end_answer = link.Wait_for(END_TIMEOUT_MS, (byte)'K', (byte)'N');
            if (end_answer == 0)
            {
                info = "The device does not answer the end of programming.";
                return ProgrammerResult.No_answer;
            }
            if (end_answer == 'N')
            {
                info = "The device reports a CRC mismatch of the programmed image.";
                return ProgrammerResult.Refused;
            }

            // 4. Verify
            if (arguments.Verify)
            {
                for (int index = 0; index < pages; index++)
                {
                    byte[] expected = Page(image, index);
                    byte[] read = null;
                    for (int attempt = 0; attempt < TRIES && read == null; attempt++)
                    {
                        var request = new List<byte>();
                        Put_u16(request, (ushort)index);
                        link.Send((byte)'G', request.ToArray());
                        read = Read_data_answer(link, index);
                    }
                    if (read == null)
                    {
                        info = $"The device did not send back page {index + 1} of {pages} for verification.";
                        return ProgrammerResult.No_answer;
                    }
                    if (!Same(read, expected))
                    {
                        info = $"Verification failed: page {index + 1} of {pages} differs from the file.";
                        return ProgrammerResult.Verify_failed;
                    }
                }
            }

            // 5. Run
            link.Send((byte)'X', new byte[0]);
            link.Wait_for(ANSWER_TIMEOUT_MS, (byte)'K');
            return ProgrammerResult.Success;
        }

        /// <summary>Reads a 'D' answer for the page; null when none comes, or it is damaged.</summary>
        private static byte[] Read_data_answer(Link link, int index)
        {
            long deadline = Link.Now_ms() + ANSWER_TIMEOUT_MS;
            while (true)
            {
                byte answer = link.Wait_for((int)Math.Max(0, deadline - Link.Now_ms()), (byte)'D');
                if (answer == 0)
                    return null;
                byte[] head = link.Read_exact(4, ANSWER_TIMEOUT_MS);
                if (head == null)
                    return null;
                int answered_index = (head[0] << 8) | head[1];
                int length = (head[2] << 8) | head[3];
                if (length > PAGE_SIZE)
                    return null;
                byte[] rest = link.Read_exact(length + 1, ANSWER_TIMEOUT_MS);
                if (rest == null)
                    return null;
                var covered = new byte[4 + length];
                Buffer.BlockCopy(head, 0, covered, 0, 4);
                Buffer.BlockCopy(rest, 0, covered, 4, length);
                if (Checksum(covered) != rest[length])
                    return null;
                if (answered_index != index)
                    continue;
                var data = new byte[length];
                Buffer.BlockCopy(rest, 0, data, 0, length);
                return data;
            }
        }

        private static byte[] Page(byte[] image, int index)
        {
            int offset = index * PAGE_SIZE;
            int length = Math.Min(PAGE_SIZE, image.Length - offset);
            var page = new byte[length];
            Buffer.BlockCopy(image, offset, page, 0, length);
            return page;
        }

        private static bool Same(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i]) return false;
            return true;
        }

        internal static byte Checksum(IEnumerable<byte> bytes)
        {
            int sum = 0;
            foreach (byte b in bytes)
                sum += b;
            return (byte)((sum & 0xFF) ^ 0xFF);
        }

        private static void Put_u16(List<byte> list, ushort value)
        {
            list.Add((byte)(value >> 8));
            list.Add((byte)value);
        }

        private static void Put_u32(List<byte> list, uint value)
        {
            list.Add((byte)(value >> 24));
            list.Add((byte)(value >> 16));
            list.Add((byte)(value >> 8));
            list.Add((byte)value);
        }

        /// <summary>Frame writing and answer reading on the port (polls BytesToRead: Mono's SerialPort raises no DataReceived).</summary>
        private sealed class Link
        {
            private readonly SerialPort port;

            public Link(SerialPort port)
            {
                this.port = port;
            }

            public static long Now_ms() => Environment.TickCount & int.MaxValue;

            public void Discard_input()
            {
                try
                {
                    port.DiscardInBuffer();
                }
                catch (Exception)
                {
                    int n;
                    while ((n = port.BytesToRead) > 0)
                        port.Read(new byte[n], 0, n);
                }
            }

            /// <summary>Writes: type | payload | CS over the payload.</summary>
            public void Send(byte type, byte[] payload)
            {
                var frame = new byte[payload.Length + 2];
                frame[0] = type;
                Buffer.BlockCopy(payload, 0, frame, 1, payload.Length);
                frame[frame.Length - 1] = Checksum(payload);
                port.Write(frame, 0, frame.Length);
            }

            /// <summary>Skips bytes until one of the wanted ones comes; 0 after timeout_ms.</summary>
            public byte Wait_for(int timeout_ms, params byte[] wanted)
            {
                long deadline = Now_ms() + timeout_ms;
                while (true)
                {
                    byte[] one = Read_exact(1, (int)Math.Max(0, deadline - Now_ms()));
                    if (one == null)
                        return 0;
                    if (Array.IndexOf(wanted, one[0]) >= 0)
                        return one[0];
                }
            }

            /// <summary>Exactly count bytes, or null after timeout_ms.</summary>
            public byte[] Read_exact(int count, int timeout_ms)
            {
                var buffer = new byte[count];
                int have = 0;
                long deadline = Now_ms() + timeout_ms;
                while (have < count)
                {
                    int available = port.BytesToRead;
                    if (available > 0)
                    {
                        have += port.Read(buffer, have, Math.Min(available, count - have));
                        continue;
                    }
                    if (Now_ms() >= deadline)
                        return null;
                    Thread.Sleep(2);
                }
                return buffer;
            }
        }
    }

    /// <summary>Loads a firmware image: Intel HEX (.hex) or raw bytes.</summary>
    internal static class Image_file
    {
        public static byte[] Load(string path, out uint base_address)
        {
            base_address = 0;
            if (!string.Equals(Path.GetExtension(path), ".hex", StringComparison.OrdinalIgnoreCase))
                return File.ReadAllBytes(path);

            var bytes = new SortedDictionary<uint, byte>();
            uint upper = 0;
            int line_number = 0;
            foreach (string raw_line in File.ReadAllLines(path))
            {
                line_number++;
                string line = raw_line.Trim();
                if (line.Length == 0)
                    continue;
                if (line[0] != ':' || line.Length < 11 || (line.Length - 1) % 2 != 0)
                    throw new InvalidDataException($"Line {line_number} is not an Intel HEX record.");
                var record = new byte[(line.Length - 1) / 2];
                for (int i = 0; i < record.Length; i++)
                    record[i] = byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int count = record[0];
                if (record.Length != count + 5)
                    throw new InvalidDataException($"Line {line_number}: record length does not match its byte count.");
                int sum = 0;
                foreach (byte b in record)
                    sum += b;
                if ((sum & 0xFF) != 0)
                    throw new InvalidDataException($"Line {line_number}: record checksum is wrong.");
                uint offset = (uint)((record[1] << 8) | record[2]);
                switch (record[3])
                {
                    case 0x00:
                        for (int i = 0; i < count; i++)
                            bytes[upper + offset + (uint)i] = record[4 + i];
                        break;
                    case 0x01:
                        goto done;
                    case 0x02:
                        upper = (uint)((record[4] << 8) | record[5]) << 4;
                        break;
                    case 0x04:
                        upper = (uint)((record[4] << 8) | record[5]) << 16;
                        break;
                    case 0x03:
                    case 0x05:
                        break; // start address: not part of the image
                    default:
                        throw new InvalidDataException($"Line {line_number}: unknown record type {record[3]:X2}.");
                }
            }
        done:
            if (bytes.Count == 0)
                return new byte[0];
            uint first = uint.MaxValue, last = 0;
            foreach (uint address in bytes.Keys)
            {
                first = Math.Min(first, address);
                last = Math.Max(last, address);
            }
            if (last - first >= 64u * 1024 * 1024)
                throw new InvalidDataException("The HEX file spans more than 64 MiB.");
            var image = new byte[last - first + 1];
            for (int i = 0; i < image.Length; i++)
                image[i] = 0xFF;
            foreach (KeyValuePair<uint, byte> b in bytes)
                image[b.Key - first] = b.Value;
            base_address = first;
            return image;
        }
    }

    /// <summary>CRC-32 (IEEE 802.3 / zlib).</summary>
    internal static class Crc32
    {
        private static readonly uint[] table = Make_table();

        private static uint[] Make_table()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        public static uint Compute(byte[] data)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
                crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}

/*
 * Computes a table-driven CRC-32 over byte arrays, hashing whole 4-byte words first and then any
 * trailing bytes, and also a one-byte additive checksum for parameter lists. The constructor
 * builds a 256-entry lookup table from the polynomial. Crc_compute hands off to the word-based
 * routine, which restarts from the initial value on each call and advances the caller's offset and
 * word list as side effects. Encode and Compute_cs are static and do not touch the CRC state.
 */
using System;
using System.Collections.Generic;

namespace Server
{
    public class RkSoftwareProgrammerCrc
    {
        private long[] _crc32Table;
        private uint _crc;
        /// <summary>
        /// Each computation restarts from this value; _crc only holds the latest result.
        /// </summary>
        private readonly uint _crcReset;

        public RkSoftwareProgrammerCrc(int poly = 0x04C11DB7, uint crcInit = 0xffffffff)
        {
            _crc32Table = GenerateCrc32Table(poly);
            _crc = crcInit;
            _crcReset = crcInit;
        }

        private long[] GenerateCrc32Table(int poly)
        {
            long crc;
            var crc32Table = new List<long>();
            for (var i = 0; i < 256; i++)
            {
                // Each entry is the byte moved into the top 8 bits and run through eight MSB-first
                // polynomial steps. Bits shifted above 32 stay in the long until the final mask
                // drops them.
                crc = i << 24;
                for (var j = 0; j < 8; j++)
                {
                    if ((crc & 0x80000000) >= (0x80000000))
                    {
                        crc = (crc << 1) ^ poly;
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
                crc32Table.Add(crc & 0xffffffff);
            }

            return crc32Table.ToArray();
        }


        public uint Crc_compute(byte[] byteArr, ref int crcOffset,ref List<int> crc_calc,
                        string algoritem = "zlib", string byteOrder = "big")
        {
            // Any other algorithm name leaves _crc unchanged and returns the previous result.
            // byteOrder is not passed on.
            if(algoritem== "stm32fast")
                _crc = Crc_stm32_fast(byteArr, "stm32fast", "big",ref crcOffset, ref crc_calc);

            return _crc;
        }


        private uint Crc_stm32_fast(byte[] byteArr, string algoritem, string byteOrder, ref int crcOffset, ref List<int> crc_calc )
        {
            var crc_idx = crcOffset;
            long crc = _crcReset;
            /////////////////////////////////prepare data
            var tmp = new byte[4];

            //reverse data byte order
            //get 4 bytes in that order: 0,1,2,3,  4,5,6,7,......
            for (var i = crc_idx; i + 4 <= byteArr.Length; i += 4)
            {
                // On a little-endian host, each word is stored as a big-endian read. For example,
                // 10 bytes from offset 0 add two words and move crcOffset to 8, which leaves bytes
                // 8 and 9 for the tail loop.
                Array.Copy(byteArr, i, tmp, 0, 4);
                Array.Reverse(tmp, 0, tmp.Length);
                crc_calc.Add(BitConverter.ToInt32(tmp, 0));
                crcOffset += 4;
            }

            /////////calc crc32
            foreach (var tempInt in crc_calc)
            {

                var tempUint = (uint)tempInt;
                var word_bytes = BitConverter.GetBytes(tempUint);
                // Converting back and reversing restores the original byte order, so the table
                // sees the input bytes in sequence. Entries left in crc_calc by earlier calls are
                // hashed again.
                Array.Reverse(word_bytes, 0, word_bytes.Length);

                for (var i = 0; i < word_bytes.Length; i++)
                {
                    {
                        // The mask keeps crc within 32 bits, so crc >> 24 is 0..255 and the index
                        // stays inside the table.
                        crc = ((crc << 8) & 0xffffffff) ^ _crc32Table[(crc >> 24) ^ word_bytes[i]];
                    }
                }

            }
            //the bytes after the last whole word
            for (var i = crcOffset; i < byteArr.Length; i++)
                crc = ((crc << 8) & 0xffffffff) ^ _crc32Table[(crc >> 24) ^ byteArr[i]];

            _crc = (uint)crc;
            return _crc;
        }



        public static int Encode(int messageId, List<byte> parameters)
        {
            var length = 0;
            if (parameters.Count > 0)
                length = parameters.Count;

            ///////////computate cs (checksum)

            var cs = Compute_cs(parameters, length);
            // This is the one's complement of the byte sum. For example, 0x10 and 0x20 sum to 0x30
            // and give 0xCF.
            cs = cs ^ 0xFF;

            return cs;
        }


        static public int Compute_cs(List<byte> parameters, int length, int seed = 0)
        {
            var cs = seed;
            // A length of zero or less returns the seed unchanged. The length must not exceed
            // parameters.Count.
            if (length > 1)
            {
                for (var i = 0; i < length; i++)
                {
                    cs = (cs + parameters[i]) % 256;
                }
            }

            else if (length == 1)
            {
                cs = (cs + parameters[0]) % 256;
            }

            return cs;
        }


    }
}

using System.Collections.Generic;
using System.Text;
using Xunit;

namespace Server.Tests
{
    public class CrcTests
    {
        [Fact]
        public void Stm32_crc_of_fixed_input_is_crc32_mpeg2()
        {
            // The CRC Packer and the RK programmer use: polynomial 0x04c11db7, initial value 0xffffffff.
            var crc = new RkSoftwareProgrammerCrc(0x04c11db7, 0xffffffff);
            int offset = 0;
            var words = new List<int>();
            uint value = crc.Crc_compute(Encoding.ASCII.GetBytes("12345678"), ref offset, ref words, "stm32fast");
            Assert.Equal(0x49E3C2FBu, value);
            Assert.Equal(8, offset);
        }

        [Fact]
        public void Stm32_crc_continues_over_the_word_list_and_takes_a_tail_after_the_last_word()
        {
            var crc = new RkSoftwareProgrammerCrc(0x04c11db7, 0xffffffff);
            int offset = 0;
            var words = new List<int>();
            crc.Crc_compute(Encoding.ASCII.GetBytes("1234"), ref offset, ref words, "stm32fast");
            Assert.Equal(0x49E3C2FBu, crc.Crc_compute(Encoding.ASCII.GetBytes("12345678"), ref offset, ref words, "stm32fast"));
            Assert.Equal(0x0376E6E7u, crc.Crc_compute(Encoding.ASCII.GetBytes("123456789"), ref offset, ref words, "stm32fast")); // the CRC-32/MPEG-2 check value
            Assert.Equal(8, offset);
        }

        [Fact]
        public void Frame_checksum_of_no_bytes_is_ff()
        {
            Assert.Equal(0xFF, RkSoftwareProgrammerCrc.Encode(50, new List<byte>()));
        }
    }
}

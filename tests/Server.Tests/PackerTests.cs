using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Server.Tests
{
    /// <summary>Packer (.rks bundles, AES Crypt decryption through the SharpAESCrypt stand-in) and ExcelAPI's export/import round trip.</summary>
    public class PackerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "packer-tests-" + Guid.NewGuid().ToString("N"));

        public PackerTests() => Directory.CreateDirectory(dir);

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        private static byte[] Bytes(int count, int seed)
        {
            var data = new byte[count];
            new Random(seed).NextBytes(data);
            return data;
        }

        [Fact]
        public void Packed_bundle_unpacks_to_the_same_targets_versions_and_sizes()
        {
            // whole 32-bit words: the STM32 CRC the packer computes reads the image word by word
            byte[] controller = Bytes(1000, 1), monitor = Bytes(516, 2);
            string controller_file = Path.Combine(dir, "controller.bin"), monitor_file = Path.Combine(dir, "monitor.bin");
            File.WriteAllBytes(controller_file, controller);
            File.WriteAllBytes(monitor_file, monitor);
            string rks = Path.Combine(dir, "bundle.rks");
            var files = new List<GlobalVariables.PackerFile>
            {
                new GlobalVariables.PackerFile(GlobalVariables.PackerFile.PackerTargetType.Controller, "STM32", controller_file, 0, 134217728, 1, 2, 3),
                new GlobalVariables.PackerFile(GlobalVariables.PackerFile.PackerTargetType.Monitor, "STM32", monitor_file, 0x80000, 134217728, 4, 5, 6),
            };

            Packer.Packer_rks_file(files, rks, "bundle", "");

            byte[] bundle = File.ReadAllBytes(rks);
            List<Packer.Fw_file> unpacked = Packer.Unpack_fw_info(bundle);
            Assert.Equal(2, unpacked.Count);
            Assert.Equal(new[] { 0, 1 }, unpacked.Select(f => f.target));
            Assert.Equal(new[] { "1.2.3", "4.5.6" }, unpacked.Select(f => $"{f.major}.{f.minor}.{f.patch}"));
            Assert.Equal(new[] { controller.Length, monitor.Length }, unpacked.Select(f => f.size));
            Assert.Equal(new[] { 0, 0x80000 }, unpacked.Select(f => f.fbuff_offset));
            Assert.Equal(controller, bundle.Skip(unpacked[0].start_addr).Take(unpacked[0].size));
            Assert.Equal(monitor, bundle.Skip(unpacked[1].start_addr).Take(unpacked[1].size));
            int offset = 0;
            var words = new List<int>();
            Assert.Equal(new RkSoftwareProgrammerCrc(0x04c11db7, 0xffffffff).Crc_compute(monitor, ref offset, ref words, "stm32fast", "big"), unpacked[1].crc);
        }

        [Fact]
        public void Malformed_bundles_are_refused()
        {
            Assert.Throws<InvalidDataException>(() => Packer.Unpack_fw_info(new byte[0]));
            // header length byte points past the data
            Assert.Throws<InvalidDataException>(() => Packer.Unpack_fw_info(new byte[] { 50, 1, 2 }));
            // header of 3 bytes announcing one image, but no image header follows
            Assert.Throws<InvalidDataException>(() => Packer.Unpack_fw_info(new byte[] { 3, 0, 1, 0, 1 }));
            // one image header whose size (1000) exceeds the bytes that follow
            var bundle = new List<byte> { 3, 0, 1, 0, 1 };
            bundle.AddRange(new byte[8]);
            bundle.AddRange(new byte[] { 1, 0, 0 });
            bundle.AddRange(BitConverter.GetBytes(1000));
            bundle.AddRange(new byte[10]);
            Assert.Throws<InvalidDataException>(() => Packer.Unpack_fw_info(bundle.ToArray()));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(16)]
        [InlineData(1234)]
        public void Decrypt_rks_file_returns_the_plain_bytes_of_an_AES_Crypt_file(int length)
        {
            byte[] plain = Bytes(length, length + 7);
            string encrypted = Path.Combine(dir, "bundle.rks.aes");
            File.WriteAllBytes(encrypted, AesCrypt_v2_encrypt("s3cret pässword", plain));

            Assert.Equal(plain, Packer.Decrypt_rks_fie(encrypted, "s3cret pässword"));
            Assert.ThrowsAny<CryptographicException>(() => Packer.Decrypt_rks_fie(encrypted, "wrong"));
        }

        [Fact]
        public void Excel_export_is_read_back_by_the_import()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Count", typeof(int));
            table.Columns.Add("Note");
            table.Rows.Add("alpha", 1, "first row");
            table.Rows.Add("beta", 42, "x/y: z");
            table.Rows.Add("gamma", -7, "last");

            var excel = new ExcelAPI();
            Assert.Equal(1, excel.Create_excel_application("data"));
            Assert.True(excel.Add_table(table, 1, "data"));
            Assert.Equal(2, excel.Create_new_sheet("log"));
            Assert.True(excel.Add_row(2, new List<string> { "Step", "Result" }));
            Assert.True(excel.Add_row(2, new List<string> { "burn", "ok" }));
            Assert.True(excel.Save_excel(dir, "export", true));

            string file = $@"{dir}\export.xlsx"; // the name Save_excel builds
            Assert.True(File.Exists(file));
            DataTable back = excel.Get_sheet_data_to_data_table(file, "data");
            Assert.Equal(new[] { "Name", "Count", "Note" }, back.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(3, back.Rows.Count);
            for (int r = 0; r < table.Rows.Count; r++)
                Assert.Equal(table.Rows[r].ItemArray.Select(v => Convert.ToString(v)), back.Rows[r].ItemArray.Select(v => Convert.ToString(v)));

            DataTable log = excel.Get_sheet_data_to_data_table(file, "log");
            Assert.Equal(new[] { "Step", "Result" }, log.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "burn", "ok" }, log.Rows[0].ItemArray);
            File.Delete(file);
        }

        [Fact]
        public void Excel_table_goes_to_its_sheet_and_a_save_without_override_takes_the_next_name()
        {
            var table = new DataTable();
            table.Columns.Add("Step");
            table.Rows.Add("burn");
            var excel = new ExcelAPI();
            excel.Create_excel_application("first");
            excel.Create_new_sheet("second");
            Assert.True(excel.Add_table(table, 2, "run 10:30"));
            Assert.True(excel.Add_row(1, new List<string> { "Time", "", "Result" })); // an empty header cell
            Assert.True(excel.Save_excel(dir, "report", false));
            Assert.True(excel.Save_excel(dir, "report", false));

            string file = $@"{dir}\report1.xlsx";
            Assert.Equal(new object[] { "burn" }, excel.Get_sheet_data_to_data_table(file, "run 1030").Rows[0].ItemArray);
            Assert.Equal(new[] { "Time", "Column1", "Result" }, excel.Get_sheet_data_to_data_table(file, "first").Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Array.ForEach(new[] { file, $@"{dir}\report.xlsx" }, File.Delete);
        }

        [Fact]
        public void Programmers_report_a_port_they_cannot_open_through_m_result()
        {
            string image = Path.Combine(dir, "image.bin");
            File.WriteAllBytes(image, Bytes(600, 3));
            string port = Path.Combine(dir, "no-such-port");
            string[] args = { "False", image, port, "True", "COMPort", "115200", "0", "1" };

            var rs_programmer = new SW_Version_Programmer.FormMain(args);
            rs_programmer.Start_programming();
            for (int i = 0; i < 100 && rs_programmer.m_result == 1; i++)
                System.Threading.Thread.Sleep(50);
            Assert.Equal(5, rs_programmer.m_result); // port error; 2 would be success
            Assert.Contains(port, rs_programmer.user_info_str);
            Assert.Equal(3, rs_programmer.Get_total_pages_number()); // 600 bytes in 256-byte pages
            Assert.Equal(0, rs_programmer.Get_received_pages_number());

            var rx_programmer = new STM_Software_Programmer.FormMain(null);
            rx_programmer.Start(true, args);
            rx_programmer.Start(true, args);
            rx_programmer.Software_version_program_start();
            Assert.Equal(5, rx_programmer.m_result);
        }

        /// <summary>
        /// A small AES Crypt version 2 encryptor written from the public format description, to make input for the decryptor:
        /// "AES" 2 0 | extensions ending in 00 00 | IV1 | AES-CBC(K, IV1)(IV2 || key2) | HMAC(K) | AES-CBC(key2, IV2)(data) |
        /// length mod 16 | HMAC(key2); K = SHA-256 x 8192 over (IV1 zero-padded to 32) || UTF-16LE password.
        /// </summary>
        private static byte[] AesCrypt_v2_encrypt(string password, byte[] plain)
        {
            var rng = RandomNumberGenerator.Create();
            byte[] iv1 = new byte[16], iv2 = new byte[16], key2 = new byte[32];
            rng.GetBytes(iv1); rng.GetBytes(iv2); rng.GetBytes(key2);

            byte[] k = new byte[32];
            Array.Copy(iv1, k, 16);
            byte[] pw = Encoding.Unicode.GetBytes(password);
            using (var sha = SHA256.Create())
                for (int i = 0; i < 8192; i++)
                    k = sha.ComputeHash(k.Concat(pw).ToArray());

            byte[] sealed_keys = Cbc(k, iv1, iv2.Concat(key2).ToArray());
            int padded = (plain.Length + 15) / 16 * 16;
            byte[] cipher = Cbc(key2, iv2, plain.Concat(Enumerable.Repeat((byte)(padded - plain.Length), padded - plain.Length)).ToArray());

            var file = new List<byte>(Encoding.ASCII.GetBytes("AES")) { 2, 0 };
            byte[] extension = Encoding.ASCII.GetBytes("CREATED_BY\0PackerTests");
            file.Add((byte)(extension.Length >> 8)); file.Add((byte)extension.Length);
            file.AddRange(extension);
            file.AddRange(new byte[] { 0, 128 }); file.AddRange(new byte[128]); // the customary empty extension container
            file.AddRange(new byte[] { 0, 0 });
            file.AddRange(iv1);
            file.AddRange(sealed_keys);
            file.AddRange(new HMACSHA256(k).ComputeHash(sealed_keys));
            file.AddRange(cipher);
            file.Add((byte)(plain.Length % 16));
            file.AddRange(new HMACSHA256(key2).ComputeHash(cipher));
            return file.ToArray();
        }

        private static byte[] Cbc(byte[] key, byte[] iv, byte[] data)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                using (var encryptor = aes.CreateEncryptor(key, iv))
                    return data.Length == 0 ? new byte[0] : encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
